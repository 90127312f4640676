// Stand-in for InstagramApiSharp (not served): a client of Instagram's private API, a remote sign-in
// service that is not rebuilt. The client is built as the code asks; it never signs in, and every call
// answers with a failed result whose Info.Message says that the service is not available.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using InstagramApiSharp.API.Processors;
using InstagramApiSharp.Classes;
using InstagramApiSharp.Classes.Models;
using InstagramApiSharp.Classes.SessionHandlers;
using InstagramApiSharp.Logger;

namespace InstagramApiSharp
{
    public class PaginationParameters
    {
        public int MaximumPagesToLoad { get; private set; }

        public static PaginationParameters MaxPagesToLoad(int maxPagesToLoad) => new PaginationParameters { MaximumPagesToLoad = maxPagesToLoad };
    }
}

namespace InstagramApiSharp.Logger
{
    public enum LogLevel { None, Exceptions, Info, Request, Response, All }

    public interface IInstaLogger { }

    public class DebugLogger : IInstaLogger
    {
        public DebugLogger(LogLevel loglevel) { }
    }
}

namespace InstagramApiSharp.Classes
{
    public class UserSessionData
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class ResultInfo
    {
        public ResultInfo(string message) { Message = message; }
        public string Message { get; }
    }

    public interface IResult<out T>
    {
        bool Succeeded { get; }
        T Value { get; }
        ResultInfo Info { get; }
    }

    internal class Failure<T> : IResult<T>
    {
        public bool Succeeded => false;
        public T Value => default;
        public ResultInfo Info { get; } = new ResultInfo("The Instagram service is not available.");

        public static Task<IResult<T>> Task() => System.Threading.Tasks.Task.FromResult<IResult<T>>(new Failure<T>());
    }

    public enum InstaLoginResult { Success, BadPassword, InvalidUser, TwoFactorRequired, Exception, ChallengeRequired, LimitError, InactiveUser }

    public class InstaChallengeRequireVerifyMethod { }

    public class InstaChallengeRequireEmailVerify { }

    public class RequestDelay
    {
        public static RequestDelay FromSeconds(int min, int max) => new RequestDelay();
    }
}

namespace InstagramApiSharp.Classes.SessionHandlers
{
    public interface ISessionHandler
    {
        void Load(bool delete = true);
        void Save(bool delete = true);
    }

    /// <summary>Keeps no session: there is never a signed-in client to save or load.</summary>
    public class FileSessionHandler : ISessionHandler
    {
        public string FilePath { get; set; }
        public void Load(bool delete = true) { }
        public void Save(bool delete = true) { }
    }
}

namespace InstagramApiSharp.Classes.Models
{
    public enum InstaMediaType { Image = 1, Video = 2, Carousel = 8 }

    public class InstaUserShort
    {
        public long Pk { get; set; }
        public string UserName { get; set; }
        public string FullName { get; set; }
        public bool IsPrivate { get; set; }
        public string ProfilePicUrl { get; set; }
    }

    public class InstaUserShortList : List<InstaUserShort> { }

    public class InstaLikersList : List<InstaUserShort> { }

    public class InstaUserInfo
    {
        public long Pk { get; set; }
        public string Username { get; set; }
        public string FullName { get; set; }
        public bool IsPrivate { get; set; }
        public string Biography { get; set; }
        public string PublicEmail { get; set; }
        public string ExternalUrl { get; set; }
        public string ExternalLynxUrl { get; set; }
        public long FollowerCount { get; set; }
        public long FollowingCount { get; set; }
        public string ProfilePicUrl { get; set; }
        public string CityName { get; set; }
        public long MediaCount { get; set; }
        public string PublicPhoneNumber { get; set; }
        public string ContactPhoneNumber { get; set; }
    }

    public class InstaImage
    {
        public string Uri { get; set; }
    }

    public class InstaVideo
    {
        public string Uri { get; set; }
    }

    public class InstaCaption
    {
        public string Text { get; set; }
    }

    public class InstaLocation
    {
        public string Name { get; set; }
    }

    public class InstaUserTag
    {
        public InstaUserShort User { get; set; }
    }

    public class InstaCarouselItem
    {
        public List<InstaImage> Images { get; set; } = new List<InstaImage>();
    }

    public class InstaMedia
    {
        public string Pk { get; set; }
        public InstaUserShort User { get; set; }
        public InstaCaption Caption { get; set; }
        public InstaLocation Location { get; set; }
        public DateTime TakenAt { get; set; }
        public InstaMediaType MediaType { get; set; }
        public List<InstaImage> Images { get; set; } = new List<InstaImage>();
        public List<InstaVideo> Videos { get; set; } = new List<InstaVideo>();
        public double VideoDuration { get; set; }
        public List<InstaCarouselItem> Carousel { get; set; } = new List<InstaCarouselItem>();
        public List<InstaUserTag> UserTags { get; set; } = new List<InstaUserTag>();
        public int LikesCount { get; set; }
        public string CommentsCount { get; set; }
    }

    public class InstaMediaList : List<InstaMedia> { }

    public class InstaComment
    {
        public long Pk { get; set; }
        public string Text { get; set; }
        public DateTime CreatedAt { get; set; }
        public InstaUserShort User { get; set; }
    }

    public class InstaCommentList
    {
        public List<InstaComment> Comments { get; set; } = new List<InstaComment>();
    }

    public class InstaReelMention
    {
        public InstaUserShort User { get; set; }
    }

    public class InstaHashtag
    {
        public string Name { get; set; }
    }

    public class InstaStoryHashtag
    {
        public InstaHashtag Hashtag { get; set; }
    }

    public class InstaStoryLocation
    {
        public InstaLocation Location { get; set; }
    }

    public class InstaStoryItem
    {
        public string Id { get; set; }
        public InstaUserShort User { get; set; }
        public DateTime TakenAt { get; set; }
        public int MediaType { get; set; }
        public List<InstaImage> ImageList { get; set; } = new List<InstaImage>();
        public List<InstaVideo> VideoList { get; set; } = new List<InstaVideo>();
        public double VideoDuration { get; set; }
        public int LikeCount { get; set; }
        public List<InstaUserShort> Likers { get; set; } = new List<InstaUserShort>();
        public List<InstaReelMention> ReelMentions { get; set; } = new List<InstaReelMention>();
        public List<InstaStoryHashtag> StoryHashtags { get; set; } = new List<InstaStoryHashtag>();
        public List<InstaStoryLocation> StoryLocations { get; set; } = new List<InstaStoryLocation>();
        public List<InstaStoryItem> StoryFeedMedia { get; set; } = new List<InstaStoryItem>();
    }

    public class InstaStory
    {
        public List<InstaStoryItem> Items { get; set; } = new List<InstaStoryItem>();
    }

    public class InstaHighlightFeed
    {
        public string HighlightId { get; set; }
    }

    public class InstaHighlightFeeds
    {
        public List<InstaHighlightFeed> Items { get; set; } = new List<InstaHighlightFeed>();
    }

    public class InstaHighlightSingleFeed
    {
        public List<InstaStoryItem> Items { get; set; } = new List<InstaStoryItem>();
    }
}

namespace InstagramApiSharp.API.Processors
{
    public class UserProcessor
    {
        public Task<IResult<InstaUserInfo>> GetUserInfoByUsernameAsync(string username) => Failure<InstaUserInfo>.Task();
        public Task<IResult<InstaUserShortList>> GetUserFollowersByIdAsync(long userId, PaginationParameters paginationParameters) => Failure<InstaUserShortList>.Task();
        public Task<IResult<InstaUserShortList>> GetUserFollowingByIdAsync(long userId, PaginationParameters paginationParameters) => Failure<InstaUserShortList>.Task();
    }

    public class MediaProcessor
    {
        public Task<IResult<InstaMediaList>> GetMediaByIdsAsync(params string[] mediaIds) => Failure<InstaMediaList>.Task();
        public Task<IResult<InstaLikersList>> GetMediaLikersAsync(string mediaId) => Failure<InstaLikersList>.Task();
    }

    public class CommentProcessor
    {
        public Task<IResult<InstaCommentList>> GetMediaCommentsAsync(string mediaId, PaginationParameters paginationParameters) => Failure<InstaCommentList>.Task();
    }

    public class StoryProcessor
    {
        public Task<IResult<InstaStory>> GetUserStoryAsync(long userId) => Failure<InstaStory>.Task();
        public Task<IResult<InstaHighlightFeeds>> GetHighlightFeedsAsync(long userId) => Failure<InstaHighlightFeeds>.Task();
        public Task<IResult<InstaHighlightSingleFeed>> GetHighlightsArchiveMediasAsync(string highlightId) => Failure<InstaHighlightSingleFeed>.Task();
    }
}

namespace InstagramApiSharp.API
{
    public interface IInstaApi
    {
        bool IsUserAuthenticated { get; }
        ISessionHandler SessionHandler { get; }
        UserProcessor UserProcessor { get; }
        MediaProcessor MediaProcessor { get; }
        CommentProcessor CommentProcessor { get; }
        StoryProcessor StoryProcessor { get; }
        Task<IResult<bool>> SendRequestsBeforeLoginAsync();
        Task<IResult<bool>> SendRequestsAfterLoginAsync();
        Task<IResult<InstaLoginResult>> LoginAsync(bool isNewLogin = true);
        Task<IResult<InstaChallengeRequireVerifyMethod>> GetChallengeRequireVerifyMethodAsync();
        Task<IResult<InstaChallengeRequireEmailVerify>> RequestVerifyCodeToEmailForChallengeRequireAsync(bool replayChallenge = false);
        Task<IResult<InstaLoginResult>> VerifyCodeForChallengeRequireAsync(string verifyCode);
    }

    internal class InstaApi : IInstaApi
    {
        public bool IsUserAuthenticated => false;
        public ISessionHandler SessionHandler { get; set; }
        public UserProcessor UserProcessor { get; } = new UserProcessor();
        public MediaProcessor MediaProcessor { get; } = new MediaProcessor();
        public CommentProcessor CommentProcessor { get; } = new CommentProcessor();
        public StoryProcessor StoryProcessor { get; } = new StoryProcessor();
        public Task<IResult<bool>> SendRequestsBeforeLoginAsync() => Failure<bool>.Task();
        public Task<IResult<bool>> SendRequestsAfterLoginAsync() => Failure<bool>.Task();
        public Task<IResult<InstaLoginResult>> LoginAsync(bool isNewLogin = true) => Failure<InstaLoginResult>.Task();
        public Task<IResult<InstaChallengeRequireVerifyMethod>> GetChallengeRequireVerifyMethodAsync() => Failure<InstaChallengeRequireVerifyMethod>.Task();
        public Task<IResult<InstaChallengeRequireEmailVerify>> RequestVerifyCodeToEmailForChallengeRequireAsync(bool replayChallenge = false) => Failure<InstaChallengeRequireEmailVerify>.Task();
        public Task<IResult<InstaLoginResult>> VerifyCodeForChallengeRequireAsync(string verifyCode) => Failure<InstaLoginResult>.Task();
    }
}

namespace InstagramApiSharp.API.Builder
{
    using InstagramApiSharp.API;

    public class InstaApiBuilder
    {
        private ISessionHandler sessionHandler;

        public static InstaApiBuilder CreateBuilder() => new InstaApiBuilder();
        public InstaApiBuilder SetUser(UserSessionData user) => this;
        public InstaApiBuilder UseLogger(IInstaLogger logger) => this;
        public InstaApiBuilder SetRequestDelay(RequestDelay delay) => this;
        public InstaApiBuilder SetSessionHandler(ISessionHandler handler) { sessionHandler = handler; return this; }
        public IInstaApi Build() => new InstaApi { SessionHandler = sessionHandler };
    }
}
