/*
 * Groups CDN assets into named site contents held by the singleton SiteContentFactory, where each
 * SiteContent maps asset resName to GSFAsset. A content loads its assets by calling back into the
 * factory's AddAsset(contentName, asset), so it must be registered in mSiteContents under its name
 * before loading. Each factory call records a per-content ErrorCode in mContentError, which
 * GetLastError and GetLastErrorMessage read back. Lookups that omit a content name search every
 * registered content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------
// Site Content containing asset from S3/CDN location
//-----------------------------------------------------
class SiteContent
{
	string mSiteContentName = string.Empty;
	/// <summary>
	/// Keyed by asset resName.
	/// </summary>
	Dictionary<string, GSFAsset> mSiteContent = new Dictionary<string,GSFAsset>();
	
	public SiteContent( string contentName )
	{
		mSiteContentName = contentName;
	}
	
	public string siteContentName
	{
		get { return mSiteContentName; }
		set { mSiteContentName = value; }
	}
	
	public bool LoadContent()
	{
		// Loads nothing and always reports success.
		return true;
	}
	
	public bool LoadContentWithData( Dictionary<string, List<GSFAsset>> assetMap )
	{
		foreach( KeyValuePair<string, List<GSFAsset>> entry in assetMap )
		{
			foreach( GSFAsset item in entry.Value )
			{
				SiteContentFactory.Instance.AddAsset( mSiteContentName, item );
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// A null or empty key loads every list in the map; otherwise only the list stored under that
	/// exact key is loaded. Null lists and null assets are skipped. Assets go through the factory
	/// under mSiteContentName, and the factory's result is not checked, so this always returns
	/// true.
	/// </summary>
	public bool LoadContent( Dictionary<string, List<GSFAsset>> assetMap, string key )
	{
		foreach( KeyValuePair<string, List<GSFAsset>> entry in assetMap )
		{
			if( entry.Value != null ) {
				if( string.IsNullOrEmpty(key) || ( entry.Key == key ) )
				{
					foreach( GSFAsset item in entry.Value )
					{
						if( item != null ) {
							SiteContentFactory.Instance.AddAsset( mSiteContentName, item );
						}
					}
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// The first asset stored for a resName is kept, and later ones with the same name are ignored
	/// while still returning true.
	/// </summary>
	public bool AddAsset( GSFAsset asset )
	{
		if( mSiteContent.ContainsKey(asset.resName ) )
		{
			return true;
		}
		mSiteContent[asset.resName] = asset;
		
		return true;
	}
	
	public string GetAssetURL(string assetName)
	{
		GSFAsset val;
		// Returns the cdnId, not a full URL, and an empty string when the name is unknown.
		return mSiteContent.TryGetValue(assetName, out val) ? val.cdnId : string.Empty;
	}
	
	public GSFAsset GetAsset(string assetName)
	{
		GSFAsset val;
		return mSiteContent.TryGetValue(assetName, out val) ? val : null;
	}
	
	public long GetAssetSize(string assetName)
	{
		GSFAsset val;
		// -1 is the not-found value that the factory's search relies on.
		return mSiteContent.TryGetValue(assetName, out val) ? val.fileSize : -1;
	}
}

//-----------------------------------------
// Site Content Factory
//-----------------------------------------
class SiteContentFactory
{
	public enum ErrorCode 
	{
		ERR_ALREADYEXIST = 0,
		ERR_NOTFOUND,
		ERR_OK
	};
	
	/// <summary>
	/// Indexed by the ErrorCode ordinal: 0 is already-exists, 1 is not-found and 2 is ok. Any new
	/// enum value needs its message at the matching position.
	/// </summary>
	public string[] ErrorMessage = {	"Site content alredy exists.",
										"Site content not found.",
										"Ok"
									};
	
	public readonly static SiteContentFactory Instance = new SiteContentFactory();
	
	Dictionary<string, SiteContent> mSiteContents = new Dictionary<string, SiteContent>();
	Dictionary<string, ErrorCode> mContentError = new Dictionary<string, ErrorCode>();
	
	// create new content with asset
	public bool CreateContent( string contentName )
	{
		// Creating an existing name returns true but leaves the existing content untouched and
		// records ERR_ALREADYEXIST.
		mContentError[contentName] = ErrorCode.ERR_OK;
		
		if( mSiteContents.ContainsKey( contentName ) )
		{
			mContentError[contentName] = ErrorCode.ERR_ALREADYEXIST;
			return true;
		}
		
		SiteContent content = new SiteContent( contentName );
		mSiteContents[contentName] = content;
		return content.LoadContent();
	}
	
	// create new content based on assets from APIResponse
	public bool CreateContent( string contentName, Dictionary<string, List<GSFAsset>> assetMap )
	{
		mContentError[contentName] = ErrorCode.ERR_OK;
		
		if( mSiteContents.ContainsKey( contentName ) )
		{
			mContentError[contentName] = ErrorCode.ERR_ALREADYEXIST;
			return true;
		}
		
		SiteContent content = new SiteContent( contentName );
		// Registration has to come before loading, because LoadContent adds assets back through
		// AddAsset(contentName, asset), which looks the content up by name.
		mSiteContents[contentName] = content;
		return content.LoadContent( assetMap, null );
	}
	
	// add content if the content is not exist,
	public bool AddAsset( string contentName, Dictionary<string, List<GSFAsset>> assetMap, bool createIfNotExist = true, string key = null )
	{
		// A null map returns false without recording any error code.
		if( assetMap == null ) return false;
		
		mContentError[contentName] = ErrorCode.ERR_OK;
		SiteContent content = null;
		if( mSiteContents.TryGetValue(contentName, out content ) == false )
		{
			// A missing content is created on demand unless createIfNotExist is false, in which
			// case ERR_NOTFOUND is recorded and false returned.
			if( createIfNotExist )
			{
				content = new SiteContent( contentName );
				mSiteContents[contentName] = content;
			}
			else
			{
				mContentError[contentName] = ErrorCode.ERR_NOTFOUND;
				return false;
			}
		}
		
		return content == null ? false : content.LoadContent( assetMap, key );
	}
	
	// adding new individual asset
	public bool AddAsset( string contentName, GSFAsset asset )
	{
		mContentError[contentName] = ErrorCode.ERR_OK;
		SiteContent content = null;		
		// Unlike the map overload, this one never creates the content.
		if( mSiteContents.TryGetValue( contentName, out content ) == false )
		{
			mContentError[contentName] = ErrorCode.ERR_NOTFOUND;
			return false;
		}
		
		return content == null ? false : content.AddAsset( asset );
	}

    public string GetAssetURL(string assetName)
    {
        // Returns the first non-empty cdnId found while enumerating contents, and every content
        // visited has its error reset to ERR_OK. Dictionary enumeration order is not specified, so
        // when two contents hold the same name, which cdnId comes back is not fixed.
        foreach (string siteContentName in mSiteContents.Keys)
        {
            mContentError[siteContentName] = ErrorCode.ERR_OK;
            SiteContent content = null;
            if (mSiteContents.TryGetValue(siteContentName, out content))
            {
                string searchResult = content.GetAssetURL(assetName);
                if (string.IsNullOrEmpty(searchResult))
                {
                    continue;
                }
                else
                {
                    return searchResult;
                }
            }
        }

        return String.Empty;
    }

    public long GetAssetSize(string assetName)
    {
        foreach (string siteContentName in mSiteContents.Keys)
        {
            mContentError[siteContentName] = ErrorCode.ERR_OK;
            SiteContent content = null;
            if (mSiteContents.TryGetValue(siteContentName, out content))
            {
                long searchResult = content.GetAssetSize(assetName);
                // -1 means this content lacks the asset, so the search moves on; -1 at the end
                // means none has it.
                if (searchResult == -1)
                {
                    continue;
                }
                else
                {
                    return searchResult;
                }
            }
        }

        return -1;
    }
	
	// get asset information
	public string GetAssetURL(string contentName, string assetName)
	{
		mContentError[contentName] = ErrorCode.ERR_OK;
		SiteContent content = null;
		
		if( mSiteContents.TryGetValue( contentName, out content ) == false )
		{
			mContentError[contentName] = ErrorCode.ERR_NOTFOUND;
            Debug.LogWarning("Content " + contentName + " not found");
			return string.Empty;
		}
		
		return content == null ? string.Empty : content.GetAssetURL( assetName );
	}
	
	// additional method required for complete error handling
	public ErrorCode GetLastError( string contentName )
	{
		// The dictionary indexer throws KeyNotFoundException for a name that no call has touched.
		// GetLastErrorMessage returns a text message instead.
		return mContentError[contentName];
	}
	
	public string GetLastErrorMessage( string contentName )
	{
		ErrorCode errorCode = ErrorCode.ERR_OK;
		if( mContentError.TryGetValue( contentName, out errorCode ) == false )
		{
			return "Error is not processed for Site Content " + contentName;
		}
		return ErrorMessage[(int)errorCode];
	}

	public SiteContent GetSiteContent(string contentName)
	{
		if (!mSiteContents.ContainsKey(contentName))
        {
            return null;
		}
		return mSiteContents[contentName];	
	}
	
	public void Clear()
	{
		// Clears both the contents and their recorded errors, so GetLastError then throws for
		// every name.
		mSiteContents.Clear();
		mContentError.Clear();
	}
}
