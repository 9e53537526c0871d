/*
 * Keeps one persistent Unity component that downloads AssetBundles into a dictionary keyed by
 * caller-chosen names, unloads them, and loads assets from Resources. Create splits the serialized
 * list text into bundle path prefixes. LoadAssetBundle matches a file path against those prefixes
 * to derive a dictionary key, then loads the asset and re-binds its shaders. The async helpers
 * leave their results in fields or as the coroutine's last yielded value instead of returning
 * them.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleManager : MonoBehaviour
{
    private const string m_ResourcePath = "Assets/Resources/";

    /// <summary>
    /// Bundle found by the most recent LoadAssetBundle call, or null if that lookup failed;
    /// LoadAsyncAssetBundle reads it, so a LoadAssetBundle call has to come first.
    /// </summary>
    private AssetBundle m_AssetBundle;
    private AssetBundleRequest m_Async;
    private UnityEngine.Object m_resourceAsset;

	public TextAsset AssetBundleList { get { return m_assetBundleList; } }

    [SerializeField]
    private TextAsset m_assetBundleList;
    /// <summary>
    /// Bundle path prefixes, one per CRLF-separated line of m_assetBundleList, filled by Create;
    /// null until then.
    /// </summary>
    private string[] m_strAssetBundleList;

	/// <summary>
	/// Downloaded bundles keyed by the fileName given to DownAsset; getAssetBundle and
	/// LoadAssetBundle look them up by that same key.
	/// </summary>
	private Dictionary<string, AssetBundle> m_DictAssetBundle = new Dictionary<string, AssetBundle>();
    private StringBuilder m_StringBuilder = new StringBuilder();

	public AssetBundleManager()
    {
    }

	private static AssetBundleManager m_instance					= null;
	/// <summary>
	/// Returns the scene's existing component if there is one, otherwise builds a new GameObject
	/// carrying it and keeps it across scene loads.
	/// </summary>
	public static AssetBundleManager Instance()
    {
		if ( m_instance == null )
        {
			m_instance = FindObjectOfType<AssetBundleManager>();
			if ( m_instance == null )
            {
				GameObject obj = new GameObject( "AssetBundleManager" );
				m_instance = obj.AddComponent<AssetBundleManager>();
				DontDestroyOnLoad( obj );
            }
        }

        return m_instance;
    }

    private void Awake()
    {
        DontDestroyOnLoad( gameObject );
    }

    public void Destroy()
    {
        // Only clears the cached reference; the GameObject stays alive, so the next Instance()
        // call finds it again through FindObjectOfType.
        m_instance = null;
    }

    public bool Create()
    {
        if ( m_assetBundleList == null )
            return false;

        // Only CRLF counts as a separator, so text with bare LF line endings yields one entry;
        // "A/B\r\nC\r\n" yields "A/B" and "C".
        string[] chStringSeparators = new[] { "\r\n" };
        m_strAssetBundleList = m_assetBundleList.text.Split( chStringSeparators, StringSplitOptions.RemoveEmptyEntries );

		return true;
    }

    /// <summary>
    /// Coroutine that fetches a bundle from the cache or the url, shows progress on uiSlider (which
    /// must not be null) and on success stores it under fileName; a fileName already present makes
    /// Dictionary.Add throw.
    /// </summary>
    public IEnumerator DownAsset( string url, string fileName, int version, uint crc, UISlider uiSlider, UILabel desc )
    {
        // wait for the Caching system to be ready
        while ( false == Caching.ready )
        {
            yield return null;
        }

        // Download or load from cache the AssetBundle
        WWW www = WWW.LoadFromCacheOrDownload( url, version, crc );

        // Wait for download to complete
        while ( false == www.isDone )
        {
            uiSlider.value = www.progress;
            yield return null;
        }

        uiSlider.value = 1f;
        yield return null;

        if ( www.error != null )
        {
            CLog.LogError( "error: " + www.error.ToString() );
        }
        else
        {
            CLog.Log( "success: " + url + ", version: " + version + ", crc: " + crc );

            m_DictAssetBundle.Add( fileName, www.assetBundle );
        }

        www.Dispose();
    }

	public void Unload( string key, bool allObjects )
	{
		// With any bundle loaded, key must be present, since the indexer throws for a missing key;
		// with none loaded the call only runs GC.Collect.
		if ( m_DictAssetBundle.Count > 0 )
        {
			AssetBundle bundle = m_DictAssetBundle[ key ];
			if ( bundle != null )
			{
				bundle.Unload( allObjects );
			}

			m_DictAssetBundle.Remove( key );
		}

		GC.Collect();
	}

	public void Unload( bool allObjects )
	{
		foreach( string key in m_DictAssetBundle.Keys )
		{
			AssetBundle bundle = m_DictAssetBundle[ key ];
			if ( bundle != null )
			{
				bundle.Unload( allObjects );
			}
		}
		m_DictAssetBundle.Clear();
        
		GC.Collect();
	}
    
	public void GcCollet()
	{
		GC.Collect();
	}

	public void UnloadUnusedAssets()
	{
        Resources.UnloadUnusedAssets();
	}
    
	public AssetBundle getAssetBundle( string key )
    {
        if ( m_DictAssetBundle.Count > 0 && m_DictAssetBundle.ContainsKey( key ) )
        {
            AssetBundle bundle = m_DictAssetBundle[ key ];
			if ( bundle != null )
			{
				return bundle;
			}
        }

        return null;
    }

	public UnityEngine.Object Load( string fileName, Type type )
    {
        return this.LoadResource( fileName, type );
    }

	private UnityEngine.Object LoadAssetBundle( string fileName, Type type )
    {
        if ( m_strAssetBundleList == null || m_strAssetBundleList.Length <= 0 )
        {
            return null;
        }

        string buff = string.Empty;

        // The first list entry that occurs anywhere in fileName wins, so entry order decides
        // between overlapping prefixes.
        foreach ( string s in m_strAssetBundleList )
        {
            if ( fileName.Contains( s ) )
            {
                buff = s;
                break;
            }
        }

        if ( string.IsNullOrEmpty( buff ) )
        {
            return null;
        }

        // Turns the matched prefix into the dictionary key: entry "Prefab/Monster" with fileName
        // "Prefab/Monster/Slime.prefab" gives key "Prefab_Monster.AssetBundle" and asset name
        // "Slime".
        buff = buff.Replace( '/', '_' );
        buff += ".AssetBundle";

        m_AssetBundle = this.getAssetBundle( buff );

        if ( m_AssetBundle == null )
        {
            CLog.LogError( "not found AssetBundle: " + buff + ", FileName: " + fileName );
            return null;
        }

        fileName = System.IO.Path.GetFileNameWithoutExtension( fileName );
        // A missing asset is only logged; LoadAsset still runs and its result is returned.
        if ( !m_AssetBundle.Contains( fileName ) )
        {
            CLog.LogError( "not found file: " + fileName );
        }

        UnityEngine.Object ret = m_AssetBundle.LoadAsset( fileName, type );
        this.RefreshShader( ret as GameObject );

        return ret;
    }

    /// <summary>
    /// Swaps each child renderer's shader, inactive children included, for the one Shader.Find
    /// returns under the same name, keeping it when none is found; sharedMaterial is written, so
    /// every renderer sharing it changes.
    /// </summary>
    private void RefreshShader( GameObject obj )
    {
        if ( obj == null )
            return;

        Renderer[] arrRendererChild = obj.GetComponentsInChildren<Renderer>( true );

        for ( int i = 0; i < arrRendererChild.Length; ++i )
        {
            Material material = arrRendererChild[i].sharedMaterial;

            if ( material != null && material.shader != null )
            {
                string name = material.shader.name;
                Shader shaderNew = Shader.Find( name );

                if ( shaderNew != null )
                {
                    arrRendererChild[i].sharedMaterial.shader = shaderNew;
                }
            }
        }
    }

    private UnityEngine.Object LoadResource( string fileName, Type type )
    {
        // Cuts the text after the last dot so Resources.Load gets a path without extension, e.g.
        // "UI/Icon.png" becomes "UI/Icon"; a dot at index 0 is kept.
        int fileLength = fileName.LastIndexOf( "." );
        if ( fileLength > 0 )
        {
            fileName = fileName.Substring( 0, fileLength );
        }

        return Resources.Load( fileName, type );
    }

	//---------------------------------------------------
	// Load Async
	//---------------------------------------------------
    private IEnumerator LoadAsyncResource( string fileName, Type type )
    {
        string fileNameNotExt = string.Empty;

        int fileLength = fileName.LastIndexOf( "." );
        if ( fileLength > 0 )
        {
            fileNameNotExt = fileName.Substring( 0, fileLength );
        }
        else
        {
            fileNameNotExt = fileName;
        }

        ResourceRequest req = Resources.LoadAsync( fileNameNotExt, type );
        while ( req.isDone == false )
        {
            yield return null;
        }

        m_resourceAsset = req.asset;
    }

    private IEnumerator LoadAsyncAssetBundle( string fileName, Type type )
    {
        if ( m_AssetBundle == null )
            yield break;

        // fileName goes to the bundle as given, without the extension stripping that the other
        // load paths do.
        m_Async = m_AssetBundle.LoadAssetAsync( fileName, type );
        while ( m_Async.isDone == false )
        {
            yield return null;
        }

        CLog.Log( "LoadAsyncAssetBundle: " + fileName );

        // The asset is handed out as the coroutine's last yielded value rather than stored in a
        // field.
        yield return m_Async.asset;
    }
}
