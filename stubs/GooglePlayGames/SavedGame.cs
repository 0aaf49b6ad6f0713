// Stand-in for Google Play Games saved games (GooglePlayGames.BasicApi.SavedGame): files kept in memory by name for the signed-in player.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError,
        BadInputError
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        private SavedGameMetadataUpdate(string description)
        {
            UpdatedDescription = description;
        }

        internal string UpdatedDescription { get; }

        public struct Builder
        {
            private string description;

            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate(description);
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }

    // Opening a name that was never saved makes an empty file, as the service does.
    internal class SavedGameClient : ISavedGameClient
    {
        private readonly ILocalUser player;
        private readonly Dictionary<string, SavedFile> files = new Dictionary<string, SavedFile>();

        public SavedGameClient(ILocalUser player)
        {
            this.player = player;
        }

        /// <summary>
        /// source and resolutionStrategy are ignored and the callback runs before this returns,
        /// while the real client reads from cache or network, resolves conflicts and answers
        /// asynchronously.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!player.authenticated)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            SavedFile file;
            if (!files.TryGetValue(filename, out file))
            {
                file = new SavedFile(filename);
                files[filename] = file;
            }
            callback(SavedGameRequestStatus.Success, file);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedFile file;
            SavedGameRequestStatus status = Find(metadata, out file);
            if (status == SavedGameRequestStatus.Success)
            {
                file.Data = updatedBinaryData == null ? new byte[0] : (byte[])updatedBinaryData.Clone();
                if (updateForMetadata.UpdatedDescription != null)
                {
                    file.Description = updateForMetadata.UpdatedDescription;
                }
            }
            callback(status, file);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            SavedFile file;
            SavedGameRequestStatus status = Find(metadata, out file);
            completedCallback(status, file == null ? null : (byte[])file.Data.Clone());
        }

        private SavedGameRequestStatus Find(ISavedGameMetadata metadata, out SavedFile file)
        {
            file = null;
            if (!player.authenticated)
            {
                return SavedGameRequestStatus.AuthenticationError;
            }
            SavedFile known;
            // Only identity with the stored file is checked, so metadata stays usable after a
            // commit, while the real client closes it on commit, so a later read or commit needs a
            // fresh open.
            if (metadata == null || !files.TryGetValue(metadata.Filename, out known) || known != metadata)
            {
                return SavedGameRequestStatus.BadInputError;
            }
            file = known;
            return SavedGameRequestStatus.Success;
        }

        private class SavedFile : ISavedGameMetadata
        {
            public SavedFile(string filename)
            {
                Filename = filename;
                Description = "";
                Data = new byte[0];
            }

            public string Filename { get; }
            public string Description { get; set; }
            public byte[] Data { get; set; }
        }
    }
}
