/*
 * Holds one hotkey definition as observable properties: an enable flag, four modifier flags and a
 * key code, plus two runtime status flags. Two instances are equal when those six definition
 * values match; the status flags are left out of both equality and hashing.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Text.Json.Serialization;

namespace Fenravik.Core.Foundation.Models;

public sealed partial class CoreHotkeyModel : ObservableObject, IEquatable<CoreHotkeyModel>
{
    /// <summary>
    /// JsonIgnore keeps this runtime status, and the one below, out of serialized output.
    /// </summary>
    [property: JsonIgnore]
    [ObservableProperty]
    private bool _isDuplicate;

    [property: JsonIgnore]
    [ObservableProperty]
    private bool _isRegFailed;

    [ObservableProperty]
    private bool _useHotkey;

    [ObservableProperty]
    private bool _isCtrl;

    [ObservableProperty]
    private bool _isShift;

    [ObservableProperty]
    private bool _isAlt;

    [ObservableProperty]
    private bool _isWin;

    [ObservableProperty]
    private Key _keyCode;

    public CoreHotkeyModel()
    {
    }

    /// <summary>
    /// Assigns the backing fields directly, so construction raises no property-change
    /// notifications.
    /// </summary>
    public CoreHotkeyModel(bool useHotkey, bool isCtrl, bool isShift, bool isAlt, bool isWin, Key keyCode)
    {
        _useHotkey = useHotkey;
        _isCtrl = isCtrl;
        _isShift = isShift;
        _isAlt = isAlt;
        _isWin = isWin;
        _keyCode = keyCode;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(UseHotkey, IsCtrl, IsShift, IsAlt, IsWin, KeyCode);
    }

    public bool Equals(CoreHotkeyModel? other)
    {
        if (other == null)
            return false;

        return UseHotkey == other.UseHotkey &&
               IsCtrl == other.IsCtrl &&
               IsShift == other.IsShift &&
               IsAlt == other.IsAlt &&
               IsWin == other.IsWin &&
               KeyCode == other.KeyCode;
    }

    /// <summary>
    /// A null or non-hotkey object becomes null through the as cast and compares unequal.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return Equals(obj as CoreHotkeyModel);
    }
}
