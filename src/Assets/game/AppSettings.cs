/*
 * Holds the app's editor-configured settings as a ScriptableObject asset and exposes them through
 * read-only properties. Plain fields are returned as stored, and platform-dependent ones go
 * through PlatformDependentString.current. URL-like values go through ApplyProps, which fills in
 * the app name and bundle identifier. The app name and build number prefer a Unity Cloud Build
 * manifest loaded from Resources, and fall back to inspector values when no manifest is found.
 */
using System;
using Assets.game.scenes;
using DraneTro;
using UnityEngine;
using DraneTro.Unity;

namespace Assets.game
{
	/// <summary>
	/// Serializable pair of on/off flags with no behavior of its own.
	/// </summary>
	[Serializable]
	public class GameGUISettingsBool
	{
		public bool enableGame;
		public bool enableMenu;
	}

	/// <summary>
	/// CreateAssetMenu lets instances be created as assets from the editor's Create menu, so these
	/// values live in the asset rather than in code.
	/// </summary>
	[CreateAssetMenu]
	public sealed class AppSettings : ScriptableObject
	{
	    [SerializeField]
	    private SpriteAtlas[] m_resourceAtlases;
        
        [Space(10)]
        [Header("Server")]
		[SerializeField]
        private string m_serverApiUrl;
		
		[SerializeField]
        private string m_serverCryptKey;
		
		/// <summary>
		/// Defaults to UserLocalData.dat when the asset leaves it unchanged; progressPath returns
		/// it as is, with no placeholder substitution.
		/// </summary>
		[SerializeField]
        private string m_progressPath = "UserLocalData.dat";
		
		[SerializeField]
        private string m_progressCryptKey;
		
		[SerializeField]
		private string m_assetBundlesPath;
		
		[Header("Config")]
		[SerializeField]
		private string m_applicationName;
		
		[SerializeField]
		private int m_applicationBuild;
		
		[SerializeField]
		private string m_serverVersionUrl;
		
		[SerializeField]
		private string m_dataCryptKey;

		[Header("Store Urls")]
		[SerializeField]
		private PlatformDependentString m_storeUrl;

		[Header("HockeyApp")]
		[SerializeField]
		private PlatformDependentString m_hockeyAppID;

		[Header("Admob Ads")]
		[SerializeField]
		private PlatformDependentString m_appID;

		[SerializeField]
		private PlatformDependentString m_bannerAdUnitID;

		[SerializeField]
		private PlatformDependentString m_interstitialAdUnitID;

		[SerializeField]
		private PlatformDependentString m_rewardedAdUnitID;

        /// <summary>
        /// Stays null until cloudManifest is first read and a manifest is found; see
        /// LoadCloudManifest.
        /// </summary>
        private CloudBuildManifest m_cloudManifest;

        public SpriteAtlas[] resourceAtlases
        {
	        get { return m_resourceAtlases; }
        }

        public string admobAppID
	    {
		    get { return m_appID.current; }
	    }

		public string admobBannerAdUnitID
	    {
		    get { return m_bannerAdUnitID.current; }
	    }

		public string admobInerstitialAdUnitID
	    {
		    get { return m_interstitialAdUnitID.current; }
	    }

		public string admobRewardedAdUnitID
	    {
		    get { return m_rewardedAdUnitID.current; }
	    }

		public string hockeyAppID
	    {
		    get { return m_hockeyAppID.current; }
	    }

		public string serverApiUrl
		{
			get { return m_serverApiUrl; }
		}

		public string serverCryptKey
		{
			get { return m_serverCryptKey; }
		}

		public string progressPath
		{
			get { return m_progressPath; }
		}

		public string progressCryptKey
		{
			get { return m_progressCryptKey; }
		}

		/// <summary>
		/// The manifest's target name takes precedence over m_applicationName, and the first read
		/// may trigger the manifest load.
		/// </summary>
		public string applicationName
        {
		    get { return cloudManifest != null ? cloudManifest.cloudBuildTargetName : m_applicationName; }
        }

        public int applicationBuild
        {
		    get { return cloudManifest != null ? cloudManifest.buildNumber : m_applicationBuild; }
        }

		public string serverVersionUrl
        {
	        get { return ApplyProps(m_serverVersionUrl); }
        }

		public string dataCryptKey
		{
			get { return m_dataCryptKey; }
		}

		/// <summary>
		/// Returns the same value as storeUrl.
		/// </summary>
		public string updateLink
        {
            get { return ApplyProps(m_storeUrl.current); }
        }

		public string storeUrl
        {
            get { return ApplyProps(m_storeUrl.current); }
        }

		public string assetBundlesPath
        {
            get { return ApplyProps(m_assetBundlesPath); }
        }
        
		/// <summary>
		/// Replaces each &lt;APPNAME&gt; and &lt;IDENTIFIER&gt; token, so
		/// "bundles/&lt;APPNAME&gt;/" with applicationName "Puzzle" becomes "bundles/Puzzle/". A
		/// string with no tokens comes back unchanged. path must be non-null because Replace is
		/// called on it directly.
		/// </summary>
		private string ApplyProps(string path)
		{
			return path.Replace("<APPNAME>", applicationName).Replace("<IDENTIFIER>", Application.identifier);
		}

        [Serializable]
		public class PlatformDependentString
		{
			public string android;
			public string ios;

			/// <summary>
			/// Returns the android entry; the ios entry is not read by this getter.
			/// </summary>
			public string current
			{
				get {
					return android;
				}
			}
		}
		
		internal CloudBuildManifest cloudManifest
        {
            get
            {
                // Loaded lazily and cached; a missing manifest leaves it null, so the inspector's
                // values are used.
                if (m_cloudManifest == null)
                {
                    // When no manifest exists, this runs again on every read, because a null
                    // result is never cached.
                    LoadCloudManifest();
                }

                return m_cloudManifest;
            }
        }
        
        private void LoadCloudManifest()
        {
            // The direct cast throws InvalidCastException if the resource exists but is not a
            // TextAsset. A missing resource yields null, which the next line handles.
            var textAsset = (TextAsset)Resources.Load(Defines.System.UnityCloudBuildManifest);
            // JsonUtility fills the serializable fields of CloudBuildManifest from the JSON text.
            m_cloudManifest = textAsset != null ? JsonUtility.FromJson<CloudBuildManifest>(textAsset.text) : null;
        }
	}
}
