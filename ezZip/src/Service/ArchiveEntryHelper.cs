/*
 * Builds and keeps an in-memory folder tree of an archive's entries so the file view can change
 * without re-reading the archive. GetCreatedEntryTreeAsync must run first: it makes a new root
 * node, resets two case-insensitive lookup tables of folders and files by path, and fills the
 * tree. Later calls add entries or update indexes through those same tables. A one-slot semaphore
 * makes the thread-pool build and the dispatcher-run updates take turns on the shared state.
 */
using ezZip.Enums;
using ezZip.Model;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using SevenZipCore.Dll.Models;

namespace ezZip.Service
{
    public sealed class ArchiveEntryHelper
    {
        #region constructor

        /// <summary>
        /// 다중 비동기 안정화를 위해 단일 쓰레드로 구현(직렬).
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new(1, 1);

        /// <summary>
        ///     파일 이벤트 이력을 관리하기 위한 캐시 데이터
        /// </summary>
        private Dictionary<string, EntryFolderModel>? _cacheFolderDic;

        /// <summary>
        /// Files keyed by local path, case-insensitive; used to find a file entry again when its
        /// index changes.
        /// </summary>
        private Dictionary<string, EntryModel>? _cacheFileDic;

        /// <summary>
        ///     해당 엔트리의 파일 이력 시작점
        /// </summary>
        private EntryFolderModel? _cacheRootNode;

        #endregion

        #region Init

        /// <summary>
        ///     아카이브 엔트리 트리를 구성하고, 캐시 데이터를 갱신한다.
        /// </summary>
        /// <param name="archivePath"></param>
        /// <param name="archiveEntries"></param>
        /// <returns></returns>
        public async Task<ObservableCollection<EntryFolderModel>> GetCreatedEntryTreeAsync(string archivePath, IEnumerable<ArchiveEntryModel> archiveEntries)
        {
            return await Task.Run(() =>
            {
                // The wait is taken inside Task.Run, so a build waits for any update running on
                // the dispatcher before it clears the tables.
                _semaphore.Wait();
                try
                {
                    // 캐시된 데이터 초기화
                    _cacheRootNode = new EntryFolderModel(Path.GetFileName(archivePath), EntryDisplayTypeEnum.Root, false);

                    // 캐시 데이터 단일 폴더 이벤트 관리
                    _cacheFolderDic ??= new Dictionary<string, EntryFolderModel>(StringComparer.OrdinalIgnoreCase);
                    _cacheFolderDic.Clear();
                    // The root is registered under its own path so every folder walk in
                    // GetOrCreatedFolderEntry can start from it.
                    _cacheFolderDic[_cacheRootNode.FilePath] = _cacheRootNode;

                    // 캐시 데이터 단일 파일 이벤트 관리
                    _cacheFileDic ??= new Dictionary<string, EntryModel>(StringComparer.OrdinalIgnoreCase);
                    _cacheFileDic.Clear();

                    // 캐시된 트리
                    CreateOrUpdateTree(archiveEntries);
                    // The returned collection holds only the root; everything else hangs below it.
                    return new ObservableCollection<EntryFolderModel> { _cacheRootNode };
                }
                finally
                {
                    _semaphore.Release();
                }
            });
        }

        /// <summary>
        /// ReloadArchive 를 수행하지 않고, 파일 트리 구조를 변경하는 기능.
        /// </summary>
        /// <param name="addArchiveEntries"></param>
        /// <returns></returns>
        public async Task AddTreeToArchiveEntryAsync(IEnumerable<ArchiveEntryModel> addArchiveEntries)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _semaphore.Wait();
                try
                {
                    CreateOrUpdateTree(addArchiveEntries);
                }
                finally
                {
                    _semaphore.Release();
                }
            });
        }

        /// <summary>
        /// 복수 파일들의 Index 를 참조 데이터로 동기화시킨다.
        /// 
        /// 주로 MoveEntries 또는 CopyEntries 의 ReloadEntryModels 수행 이후를 대상으로 수행됨.
        /// </summary>
        /// <param name="archiveEntries"></param>
        /// <returns></returns>
        public async Task ChangeEntriesIndexAsync(IEnumerable<ArchiveEntryModel> archiveEntries)
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _semaphore.Wait();
                try
                {
                    foreach (var ae in archiveEntries)
                    {
                        if (ae.IsDirectory)
                        {
                            // Each path must already be in a table from an earlier build or add. A
                            // path never added throws KeyNotFoundException, and calling before the
                            // first build fails on the null table.
                            _cacheFolderDic![ae.FilePath_local].Index = ae.Index;
                        }
                        else
                        {
                            _cacheFileDic![ae.FilePath_local].Index = ae.Index;
                        }
                    }
                }
                finally
                {
                    _semaphore.Release();
                }
            });
        }

        #endregion

        #region diff tree

        /// <summary>
        /// Folders are created for directory entries and for every file's parent, so a file listed
        /// without its own folder entry still gets a full chain of parents. A file whose path has
        /// no directory part is skipped. On a duplicate path the file table keeps the first
        /// EntryModel.
        /// </summary>
        private void CreateOrUpdateTree(IEnumerable<ArchiveEntryModel> archiveEntries)
        {
            foreach (var archiveEntry in archiveEntries)
            {
                if (archiveEntry.IsDirectory)
                {
                    GetOrCreatedFolderEntry(archiveEntry.FilePath_local);
                }
                else
                {
                    var directoryPath = Path.GetDirectoryName(archiveEntry.FilePath_local);
                    if (directoryPath != null)
                    {
                        var entry = new EntryModel(archiveEntry);

                        GetOrCreatedFolderEntry(directoryPath).TryAddSubEntry(entry);
                        _cacheFileDic!.TryAdd(entry.FilePath, entry);
                    }
                }
            }
        }

        private EntryFolderModel GetOrCreatedFolderEntry(string directoryPath)
        {
            if (_cacheFolderDic!.TryGetValue(directoryPath, out var existingEntry))
            {
                return existingEntry;
            }

            string? dirPathLocal = null;
            var dirPath = _cacheRootNode!.FilePath;

            // Splits on both separator kinds and drops empty pieces. The first piece is skipped
            // because it is taken to name the root; each later piece extends the key as root path
            // + "\" + local path. With root key R and "R\x\y", the loop registers "R\x" under the
            // root and "R\x\y" under "R\x", creating only the folders not yet present.
            var split = directoryPath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 1; i < split.Length; i++)
            {
                var parentEntry = _cacheFolderDic[dirPath];

                dirPathLocal = string.IsNullOrWhiteSpace(dirPathLocal) ? split[i] : dirPathLocal + "\\" + split[i];
                dirPath = _cacheRootNode.FilePath + "\\" + dirPathLocal;

                var entry = new EntryFolderModel(split[i], dirPath, dirPathLocal);
                if (_cacheFolderDic.TryAdd(dirPath, entry))
                {
                    parentEntry.TryAddSubEntry(entry);
                }
            }

            // This lookup succeeds only when directoryPath matches a key built the way the loop
            // builds them; otherwise it throws KeyNotFoundException.
            return _cacheFolderDic[directoryPath];
        }

        #endregion
    }
}
