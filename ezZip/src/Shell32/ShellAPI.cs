// ReSharper disable InconsistentNaming

using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Shell32;

/// <summary>
/// A late-bound view of a shell folder, matched to the COM interface by its Guid; Title is its
/// default member, and Items returns its contents.
/// </summary>
[ComImport]
[Guid("BBCBDE60-C3FF-11CE-8350-444553540000")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[DefaultMember("Title")]
[TypeIdentifier]
public interface Folder
{
    [DispId(0)] string Title { [DispId(0)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    /// <summary>
    /// The _VtblGap1_3 name reserves three vtable slots ahead of Items, so that Items' slot index
    /// matches the COM layout.
    /// </summary>
    [SpecialName] void _VtblGap1_3();
    [DispId(1610743812)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] FolderItems Items();
}

/// <summary>
/// A collection of folder items; because it is IEnumerable it can be walked with foreach, and Item
/// takes an optional Variant index.
/// </summary>
[ComImport]
[Guid("744129E0-CBE5-11CE-8350-444553540000")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[TypeIdentifier]
public interface FolderItems : IEnumerable
{
    [DispId(1610743808)] int Count { [DispId(1610743808)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
    [SpecialName] void _VtblGap1_2();
    [DispId(1610743811)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    FolderItem Item([In] [Optional] [MarshalAs(UnmanagedType.Struct)]
        object index);
}

/// <summary>
/// A single shell item, exposing its readable and writable Name and its Path.
/// </summary>
[ComImport]
[Guid("FAC32C80-CBE4-11CE-8350-444553540000")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[DefaultMember("Name")]
[TypeIdentifier]
public interface FolderItem
{
    [SpecialName] void _VtblGap1_2();

    [DispId(0)] string Name { [DispId(0)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
    [DispId(1610743812)] string Path { [DispId(1610743812)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
}

/// <summary>
/// A derived COM interface must repeat its base members with new so the vtable keeps the base slots
/// first. After the reserved gap, ExtendedProperty looks up a property by name and returns it as a
/// Variant.
/// </summary>
[ComImport]
[Guid("EDC817AA-92B8-11D1-B075-00C04FC33AA5")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[DefaultMember("Name")]
[TypeIdentifier]
public interface FolderItem2 : FolderItem
{
    [SpecialName] new void _VtblGap1_2();
    [DispId(0)] new string Name { [DispId(0)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
    [SpecialName] void _VtblGap2_14();
    [DispId(1610809345)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object ExtendedProperty([In] [MarshalAs(UnmanagedType.BStr)] string bstrPropName);
}

/// <summary>
/// Empty base of IShellDispatch4; it declares no members to call.
/// </summary>
[ComImport]
[Guid("177160CA-BB5A-411C-841D-BD38FACDEAA0")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[TypeIdentifier]
public interface IShellDispatch3
{
}

[ComImport]
[Guid("EFD84B2D-4BCF-4298-BE25-EB542A59FBDA")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[TypeIdentifier]
public interface IShellDispatch4 : IShellDispatch3
{
    [SpecialName] void _VtblGap1_2();
    /// <summary>
    /// Takes a Variant naming the folder and returns that folder as a Folder.
    /// </summary>
    [DispId(1610743810)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Folder NameSpace([In] [MarshalAs(UnmanagedType.Struct)]
        object vDir);
}
