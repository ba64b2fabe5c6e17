/*
 * Declares the service that holds the current AuthData and the user's primary and secondary social
 * platforms, runs initial and later authentication, and reports outcomes through events for
 * completion, linking, saving, errors and LoaderErrorCode network errors. Init supplies the same
 * collaborators the auth handlers take in their constructors.
 */
using System;
using System.Collections.Generic;
using Elravan.Common;
using Elravan.Network;
using Elravan.Social;

namespace Elravan.Auth
{
    public interface IAuthManager : IDisposable, IModelService, IContainerDependent, IServiceBase, IResettable
    {
        event Action<AuthData> InitialAuthComplete;

        event Action<AuthData> AuthComplete;

        event Action<string> AccountLinked;

        event Action AuthDataSaved;
        
        event Action Error;

        event Action<LoaderErrorCode> NetworkError;
        
        AuthData AuthData { get; }
        
        SocialPlatform PrimaryPlatform { get; }
        
        List<SocialPlatform> SecondaryPlatforms { get; }

        void InitialAuth();

        void Auth(bool requestAuthLinks = true);
        
        void Clear();

        bool IsLinkable(SocialPlatform platform);

        void Init(ISocialManager socialManager, IOdinProvider odinProvider, ILinkConflictResolverFactory linkConflictResolverFactory, IAppReloader appReloader, bool isTester,
            Action<string, string> registerCallback);
    }
}
