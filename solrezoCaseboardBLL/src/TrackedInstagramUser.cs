/*
 * Defines the stored record for a tracked Instagram account as a Realm object, with one nullable
 * persisted property per column and a long? primary key. Each property has two modes. While the
 * object is unmanaged, values live in private backing fields and changes raise PropertyChanged.
 * Once the object is managed (IsManaged is true), the same accessors read and write the Realm
 * column named in its MapTo attribute, and the backing fields are no longer consulted. The nested
 * RealmHelper creates instances, copies the backing-field values into the Realm once an object has
 * become managed, and reports the primary key.
 */
using System;
using Realms;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// The schema name is set explicitly, so renaming the C# class does not change the stored
    /// table; the Woven attribute ties this type to the nested RealmHelper below.
    /// </summary>
    [Realms.MapTo("TrackedInstagramUser")]
    [Realms.Preserve(AllMembers = true)]
    [Realms.Woven(typeof(TrackedInstagramUser.RealmHelper))]
    public class TrackedInstagramUser : RealmObject
    {
        /// <summary>
        /// RealmHelper.CreateInstance calls this parameterless constructor, so it must stay public
        /// and argument-free; a new object starts unmanaged with every backing field null.
        /// </summary>
        [Realms.Preserve]
        public TrackedInstagramUser() { }
        /// <summary>
        /// Holds the key only while the object is unmanaged; after the object becomes managed, the
        /// getter reads the "userId" column instead and this field is ignored.
        /// </summary>
        private long? _userId;
        /// <summary>
        /// Marked as the primary key, and TryGetPrimaryKeyValue returns this property's value; its
        /// MapTo name must match the string literals used in the getter and setter.
        /// </summary>
        [Realms.PrimaryKey]
        [Realms.MapTo("userId")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public long? UserId
        {
            // For example, a new unmanaged object with UserId set to 42 returns 42 from _userId;
            // after it becomes managed, it returns whatever the "userId" column holds.
            get => IsManaged ? (long?)GetValue("userId") : _userId;
            set
            {
                // The key is written through SetValueUnique rather than SetValue, the call Realm
                // uses for primary-key columns, unlike every other property in this class.
                if (IsManaged) SetValueUnique("userId", value);
                else { _userId = value; RaisePropertyChanged(); }
            }
        }

        /// <summary>
        /// Strings are nullable here, and CopyToRealm treats a null string differently from null
        /// values of the other types when skipDefaults is set.
        /// </summary>
        private string? _username;
        [Realms.MapTo("username")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public string? Username
        {
            // The cast matches the declared property type; the column name passed to GetValue must
            // stay identical to the MapTo name above, or the lookup targets a different column.
            get => IsManaged ? (string?)GetValue("username") : _username;
            set
            {
                // The managed branch does not call RaisePropertyChanged here; only the unmanaged
                // branch raises it explicitly, through the caller-member-name overload that
                // supplies "Username".
                if (IsManaged) SetValue("username", value);
                else { _username = value; RaisePropertyChanged(); }
            }
        }

        private string? _fullname;
        [Realms.MapTo("fullname")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public string? Fullname
        {
            get => IsManaged ? (string?)GetValue("fullname") : _fullname;
            set
            {
                if (IsManaged) SetValue("fullname", value);
                else { _fullname = value; RaisePropertyChanged(); }
            }
        }

        private string? _profilePicUrl;
        [Realms.MapTo("profilePicUrl")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public string? ProfilePicUrl
        {
            get => IsManaged ? (string?)GetValue("profilePicUrl") : _profilePicUrl;
            set
            {
                if (IsManaged) SetValue("profilePicUrl", value);
                else { _profilePicUrl = value; RaisePropertyChanged(); }
            }
        }

        /// <summary>
        /// Flags are bool? rather than bool, so null is stored and read back as null instead of
        /// defaulting to false.
        /// </summary>
        private bool? _isPrivate;
        [Realms.MapTo("isPrivate")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public bool? IsPrivate
        {
            get => IsManaged ? (bool?)GetValue("isPrivate") : _isPrivate;
            set
            {
                if (IsManaged) SetValue("isPrivate", value);
                else { _isPrivate = value; RaisePropertyChanged(); }
            }
        }

        /// <summary>
        /// Counts are long? so that a count of zero and a count that was never set stay distinct,
        /// with null for the latter.
        /// </summary>
        private long? _followerCount;
        [Realms.MapTo("followerCount")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public long? FollowerCount
        {
            get => IsManaged ? (long?)GetValue("followerCount") : _followerCount;
            set
            {
                if (IsManaged) SetValue("followerCount", value);
                else { _followerCount = value; RaisePropertyChanged(); }
            }
        }

        private long? _followingCount;
        [Realms.MapTo("followingCount")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public long? FollowingCount
        {
            get => IsManaged ? (long?)GetValue("followingCount") : _followingCount;
            set
            {
                if (IsManaged) SetValue("followingCount", value);
                else { _followingCount = value; RaisePropertyChanged(); }
            }
        }

        private long? _mediaCount;
        [Realms.MapTo("mediaCount")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public long? MediaCount
        {
            get => IsManaged ? (long?)GetValue("mediaCount") : _mediaCount;
            set
            {
                if (IsManaged) SetValue("mediaCount", value);
                else { _mediaCount = value; RaisePropertyChanged(); }
            }
        }

        private bool? _iFollow;
        [Realms.MapTo("iFollow")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public bool? IFollow
        {
            get => IsManaged ? (bool?)GetValue("iFollow") : _iFollow;
            set
            {
                if (IsManaged) SetValue("iFollow", value);
                else { _iFollow = value; RaisePropertyChanged(); }
            }
        }

        private bool? _followsMe;
        [Realms.MapTo("followsMe")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public bool? FollowsMe
        {
            get => IsManaged ? (bool?)GetValue("followsMe") : _followsMe;
            set
            {
                if (IsManaged) SetValue("followsMe", value);
                else { _followsMe = value; RaisePropertyChanged(); }
            }
        }

        private bool? _outgoingRequest;
        [Realms.MapTo("outgoingRequest")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public bool? OutgoingRequest
        {
            get => IsManaged ? (bool?)GetValue("outgoingRequest") : _outgoingRequest;
            set
            {
                if (IsManaged) SetValue("outgoingRequest", value);
                else { _outgoingRequest = value; RaisePropertyChanged(); }
            }
        }

        /// <summary>
        /// Timestamps are DateTimeOffset? and stay null until assigned; the accessors apply no
        /// conversion of their own between the two modes.
        /// </summary>
        private DateTimeOffset? _unfollowedByMeAt;
        [Realms.MapTo("unfollowedByMeAt")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public DateTimeOffset? UnfollowedByMeAt
        {
            get => IsManaged ? (DateTimeOffset?)GetValue("unfollowedByMeAt") : _unfollowedByMeAt;
            set
            {
                if (IsManaged) SetValue("unfollowedByMeAt", value);
                else { _unfollowedByMeAt = value; RaisePropertyChanged(); }
            }
        }

        private DateTimeOffset? _unfollowedMeAt;
        [Realms.MapTo("unfollowedMeAt")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public DateTimeOffset? UnfollowedMeAt
        {
            get => IsManaged ? (DateTimeOffset?)GetValue("unfollowedMeAt") : _unfollowedMeAt;
            set
            {
                if (IsManaged) SetValue("unfollowedMeAt", value);
                else { _unfollowedMeAt = value; RaisePropertyChanged(); }
            }
        }

        private DateTimeOffset? _followedByMeAt;
        [Realms.MapTo("followedByMeAt")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public DateTimeOffset? FollowedByMeAt
        {
            get => IsManaged ? (DateTimeOffset?)GetValue("followedByMeAt") : _followedByMeAt;
            set
            {
                if (IsManaged) SetValue("followedByMeAt", value);
                else { _followedByMeAt = value; RaisePropertyChanged(); }
            }
        }

        private DateTimeOffset? _followedMeAt;
        [Realms.MapTo("followedMeAt")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public DateTimeOffset? FollowedMeAt
        {
            get => IsManaged ? (DateTimeOffset?)GetValue("followedMeAt") : _followedMeAt;
            set
            {
                if (IsManaged) SetValue("followedMeAt", value);
                else { _followedMeAt = value; RaisePropertyChanged(); }
            }
        }

        /// <summary>
        /// Follows the same pattern as the timestamps above: null until set, read from and written
        /// to the "blockedMeAt" column once the object is managed.
        /// </summary>
        private DateTimeOffset? _blockedMeAt;
        [Realms.MapTo("blockedMeAt")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public DateTimeOffset? BlockedMeAt
        {
            get => IsManaged ? (DateTimeOffset?)GetValue("blockedMeAt") : _blockedMeAt;
            set
            {
                if (IsManaged) SetValue("blockedMeAt", value);
                else { _blockedMeAt = value; RaisePropertyChanged(); }
            }
        }

        private bool? _blockerSeen;
        [Realms.MapTo("blockerSeen")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public bool? BlockerSeen
        {
            get => IsManaged ? (bool?)GetValue("blockerSeen") : _blockerSeen;
            set
            {
                if (IsManaged) SetValue("blockerSeen", value);
                else { _blockerSeen = value; RaisePropertyChanged(); }
            }
        }

        /// <summary>
        /// These interaction counters, including CommentsAndLikesToMe, are independent stored
        /// columns; none of the accessors in this class computes one from another.
        /// </summary>
        private long? _likesToMe;
        [Realms.MapTo("likesToMe")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public long? LikesToMe
        {
            get => IsManaged ? (long?)GetValue("likesToMe") : _likesToMe;
            set
            {
                if (IsManaged) SetValue("likesToMe", value);
                else { _likesToMe = value; RaisePropertyChanged(); }
            }
        }

        private long? _commentsToMe;
        [Realms.MapTo("commentsToMe")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public long? CommentsToMe
        {
            get => IsManaged ? (long?)GetValue("commentsToMe") : _commentsToMe;
            set
            {
                if (IsManaged) SetValue("commentsToMe", value);
                else { _commentsToMe = value; RaisePropertyChanged(); }
            }
        }

        private long? _commentsAndLikesToMe;
        [Realms.MapTo("commentsAndLikesToMe")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public long? CommentsAndLikesToMe
        {
            get => IsManaged ? (long?)GetValue("commentsAndLikesToMe") : _commentsAndLikesToMe;
            set
            {
                if (IsManaged) SetValue("commentsAndLikesToMe", value);
                else { _commentsAndLikesToMe = value; RaisePropertyChanged(); }
            }
        }

        private long? _likesFromMe;
        [Realms.MapTo("likesFromMe")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public long? LikesFromMe
        {
            get => IsManaged ? (long?)GetValue("likesFromMe") : _likesFromMe;
            set
            {
                if (IsManaged) SetValue("likesFromMe", value);
                else { _likesFromMe = value; RaisePropertyChanged(); }
            }
        }

        /// <summary>
        /// Stored as a plain long?; no code in this class reads it or derives a value from it.
        /// </summary>
        private long? _recencyConstant;
        [Realms.MapTo("recencyConstant")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public long? RecencyConstant
        {
            get => IsManaged ? (long?)GetValue("recencyConstant") : _recencyConstant;
            set
            {
                if (IsManaged) SetValue("recencyConstant", value);
                else { _recencyConstant = value; RaisePropertyChanged(); }
            }
        }

        private long? _likedByMeRecencyConstant;
        [Realms.MapTo("likedByMeRecencyConstant")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public long? LikedByMeRecencyConstant
        {
            get => IsManaged ? (long?)GetValue("likedByMeRecencyConstant") : _likedByMeRecencyConstant;
            set
            {
                if (IsManaged) SetValue("likedByMeRecencyConstant", value);
                else { _likedByMeRecencyConstant = value; RaisePropertyChanged(); }
            }
        }

        private long? _storyViewsToMe;
        [Realms.MapTo("storyViewsToMe")]
        [Realms.Preserve]
        [Realms.WovenProperty]
        public long? StoryViewsToMe
        {
            get => IsManaged ? (long?)GetValue("storyViewsToMe") : _storyViewsToMe;
            set
            {
                if (IsManaged) SetValue("storyViewsToMe", value);
                else { _storyViewsToMe = value; RaisePropertyChanged(); }
            }
        }

        /// <summary>
        /// Referenced by the class's Woven attribute; it is private, so only that attribute ties it
        /// to Realm.
        /// </summary>
        private class RealmHelper : Realms.Weaving.IRealmObjectHelper
        {
            [Realms.Preserve]
            public RealmHelper() { }

            /// <summary>
            /// Returns a fresh unmanaged instance through the public constructor, with all backing
            /// fields null.
            /// </summary>
            public RealmObjectBase CreateInstance()
            {
                return new TrackedInstagramUser();
            }

            /// <summary>
            /// Expects an instance that is already managed, because each assignment below goes
            /// through a property setter that writes to Realm only when IsManaged is true; the
            /// values it writes come from the backing fields filled while the object was unmanaged.
            /// </summary>
            [Realms.Preserve]
            public void CopyToRealm(RealmObjectBase instance, bool update, bool skipDefaults)
            {
                // The cast throws InvalidCastException if a different RealmObjectBase type is
                // passed.
                var typedInstance = (TrackedInstagramUser)instance;
                // With skipDefaults true, a null string is not written, so the stored column keeps
                // its current value; for example, a null _username is skipped while a _fullname of
                // "x" is written. With skipDefaults false, null is written and overwrites the
                // column.
                if (!skipDefaults || typedInstance._username != null) typedInstance.Username = typedInstance._username;
                if (!skipDefaults || typedInstance._fullname != null) typedInstance.Fullname = typedInstance._fullname;
                if (!skipDefaults || typedInstance._profilePicUrl != null) typedInstance.ProfilePicUrl = typedInstance._profilePicUrl;
                // From here on, values are written unconditionally regardless of skipDefaults, so
                // a null flag, count or timestamp always overwrites the stored value.
                typedInstance.IsPrivate = typedInstance._isPrivate;
                typedInstance.FollowerCount = typedInstance._followerCount;
                typedInstance.FollowingCount = typedInstance._followingCount;
                typedInstance.MediaCount = typedInstance._mediaCount;
                typedInstance.IFollow = typedInstance._iFollow;
                typedInstance.FollowsMe = typedInstance._followsMe;
                typedInstance.OutgoingRequest = typedInstance._outgoingRequest;
                // Timestamps are copied the same way as the counts and flags above, with null
                // values written as null.
                typedInstance.UnfollowedByMeAt = typedInstance._unfollowedByMeAt;
                typedInstance.UnfollowedMeAt = typedInstance._unfollowedMeAt;
                typedInstance.FollowedByMeAt = typedInstance._followedByMeAt;
                typedInstance.FollowedMeAt = typedInstance._followedMeAt;
                typedInstance.BlockedMeAt = typedInstance._blockedMeAt;
                typedInstance.BlockerSeen = typedInstance._blockerSeen;
                typedInstance.LikesToMe = typedInstance._likesToMe;
                typedInstance.CommentsToMe = typedInstance._commentsToMe;
                typedInstance.CommentsAndLikesToMe = typedInstance._commentsAndLikesToMe;
                typedInstance.LikesFromMe = typedInstance._likesFromMe;
                typedInstance.RecencyConstant = typedInstance._recencyConstant;
                typedInstance.LikedByMeRecencyConstant = typedInstance._likedByMeRecencyConstant;
                // UserId is not copied here; the key is supplied separately, through
                // TryGetPrimaryKeyValue.
                typedInstance.StoryViewsToMe = typedInstance._storyViewsToMe;
            }

            /// <summary>
            /// Gives Realm the object's primary key, read through the UserId property, so it comes
            /// from _userId while unmanaged and from the "userId" column once managed.
            /// </summary>
            [Realms.Preserve]
            public bool TryGetPrimaryKeyValue(RealmObject instance, out object value)
            {
                var typedInstance = (TrackedInstagramUser)instance;
                // The key is long?, so a null UserId yields a boxed null, which is still returned
                // as the key value.
                value = typedInstance.UserId;
                // Always reports success, including when the key is null, because this type
                // declares a primary key and this method places no condition on its value.
                return true;
            }
        }
    }
}
