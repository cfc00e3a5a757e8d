/*
 * Builds a Facebook profile from a JSON string or an already parsed dictionary; the string
 * constructor parses, then hands off to the dictionary one.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A Facebook profile, read from the Graph API's JSON (first_name, id, last_name, name).
/// </summary>
public class BelviriaFBUserInfo
{
	public string Id;
	public string UserName;
	public string FirstName;
	public string LastName;
	public string Name;
	public Texture2D ProfilePicture;

	/// <summary>
	/// A parsed result that is not a dictionary casts to null, leaving every field empty.
	/// </summary>
	public BelviriaFBUserInfo(string rawResult) : this(ANMiniJSON.Json.Deserialize(rawResult) as IDictionary)
	{
	}

	public BelviriaFBUserInfo(IDictionary data)
	{
		Id = Read(data, "id");
		UserName = Read(data, "username");
		FirstName = Read(data, "first_name");
		LastName = Read(data, "last_name");
		Name = Read(data, "name");
	}

	static string Read(IDictionary data, string key)
	{
		// A null dictionary, missing key or null value gives an empty string, so no text field
		// stays null.
		return data != null && data.Contains(key) && data[key] != null ? data[key].ToString() : string.Empty;
	}
}
