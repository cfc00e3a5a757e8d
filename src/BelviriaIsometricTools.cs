using UnityEngine;

/// <summary>
/// Conversions between the flat tile plane (cartesian: x along the columns, y along the rows) and
/// the isometric view the village is drawn in, where a tile is twice as wide as it is tall.
/// </summary>
public static class BelviriaIsometricTools
{
	/// <summary>
	/// Depth (z) is set to the drawn height, so what stands lower on screen is drawn in front.
	/// </summary>
	public static Vector3 CartesianToIso(Vector3 cartesian)
	{
		Vector3 iso = Vector3.zero;
		iso.x = cartesian.x - cartesian.y;
		iso.y = (cartesian.x + cartesian.y) * .5f;
		iso.z = iso.y;
		return iso;
	}

	/// <summary>
	/// The inverse of CartesianToIso for x and y; z is dropped.
	/// </summary>
	public static Vector3 IsoToCartesian(Vector3 iso)
	{
		Vector3 cartesian = Vector3.zero;
		cartesian.x = iso.y + iso.x * .5f;
		cartesian.y = iso.y - iso.x * .5f;
		return cartesian;
	}

	/// <summary>
	/// The row comes first: tile (row 2, col 3) with tileSize 0.5 is at (1.5, 1) on the flat plane.
	/// </summary>
	public static Vector3 GetPositionFromTileCoords(int row, int col, float tileSize)
	{
		return new Vector3(col * tileSize, row * tileSize, 0);
	}

	/// <summary>
	/// The nearest tile to a point on the flat plane, as (x = column, y = row). Points off the map
	/// give coordinates off the map.
	/// </summary>
	public static Vector2 GetTileCoords(Vector2 cartesian, float tileSize)
	{
		return new Vector2(Mathf.Round(cartesian.x / tileSize), Mathf.Round(cartesian.y / tileSize));
	}
}
