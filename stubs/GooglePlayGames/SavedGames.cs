// Stand-in for the Google Play Games plugin, not the plugin: cloud saved games, each kept as a file
// in the folder playgames/ under Application.persistentDataPath, so that a restart finds it. A save
// file that cannot be read fails to open, as a save the service cannot reach.
using System;
using System.IO;
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success = 1,
        InternalError = -2
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public enum SelectUIStatus
    {
        SavedGameSelected = 1,
        UserClosedUI = 2
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }

        string Description { get; }

        TimeSpan TotalTimePlayed { get; }
    }

    public class SavedGameMetadataUpdate
    {
        public TimeSpan? UpdatedPlayedTime { get; private set; }

        public string UpdatedDescription { get; private set; }

        public class Builder
        {
            readonly SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                update.UpdatedPlayedTime = newPlayedTime;
                return this;
            }

            public Builder WithUpdatedDescription(string description)
            {
                update.UpdatedDescription = description;
                return this;
            }

            public SavedGameMetadataUpdate Build() => update;
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
    }
}

namespace GooglePlayGames.Native
{
    internal class NativeSavedGameClient : ISavedGameClient
    {
        class SavedGame : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public string Description { get; set; }
            public TimeSpan TotalTimePlayed { get; set; }
            internal byte[] data;
        }

        static string Folder()
        {
            // Saves are kept as files in a local folder here; the plugin keeps them in the Google
            // Play cloud.
            string folder = Path.Combine(Application.persistentDataPath, "playgames");
            Directory.CreateDirectory(folder);
            return folder;
        }

        static string PathOf(string filename) => Path.Combine(Folder(), filename + ".save");

        static SavedGame Read(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                return new SavedGame
                {
                    Filename = Path.GetFileNameWithoutExtension(path),
                    TotalTimePlayed = TimeSpan.FromTicks(reader.ReadInt64()),
                    Description = reader.ReadString(),
                    data = reader.ReadBytes(reader.ReadInt32())
                };
            }
        }

        static void Write(SavedGame game)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(PathOf(game.Filename))))
            {
                writer.Write(game.TotalTimePlayed.Ticks);
                writer.Write(game.Description);
                writer.Write(game.data.Length);
                writer.Write(game.data);
            }
        }

        /// <summary>Opens the named save, or creates it empty; an unreadable one fails.</summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            // The data source and conflict strategy are ignored here, since there is only one
            // local copy and no conflict can arise; the plugin uses both.
            string path = PathOf(filename);
            if (!File.Exists(path)) Write(new SavedGame { Filename = filename, Description = string.Empty, data = new byte[0] });
            SavedGame game;
            try
            {
                game = Read(path);
            }
            catch (IOException)
            {
                OurUtils.Logger.d("Saved game " + filename + " could not be opened");
                completedCallback(SavedGameRequestStatus.InternalError, null);
                return;
            }
            OurUtils.Logger.d("Opened saved game " + filename);
            completedCallback(SavedGameRequestStatus.Success, game);
        }

        /// <summary>
        /// The metadata need not be open here, and the bytes are read again from the file; the
        /// plugin rejects metadata that is not open.
        /// </summary>
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            completedCallback(SavedGameRequestStatus.Success, Read(PathOf(metadata.Filename)).data);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGame game = new SavedGame
            {
                Filename = metadata.Filename,
                TotalTimePlayed = updateForMetadata.UpdatedPlayedTime ?? metadata.TotalTimePlayed,
                Description = updateForMetadata.UpdatedDescription ?? metadata.Description,
                data = updatedBinaryData
            };
            Write(game);
            OurUtils.Logger.d("Committed saved game " + game.Filename + ", " + game.Description);
            callback(SavedGameRequestStatus.Success, game);
        }

        /// <summary>The player picks the first save; with none, the screen is closed.</summary>
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            string[] saves = Directory.GetFiles(Folder(), "*.save");
            Array.Sort(saves);
            Console.WriteLine(uiTitle + ": " + (saves.Length == 0 ? "no saved game" : Path.GetFileNameWithoutExtension(saves[0]) + " picked"));
            if (saves.Length == 0) callback(SelectUIStatus.UserClosedUI, null);
            else callback(SelectUIStatus.SavedGameSelected, Read(saves[0]));
        }
    }
}
