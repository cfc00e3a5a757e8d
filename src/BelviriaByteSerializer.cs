using System.IO;

/// <summary>
/// Sequential binary writer and reader for the cloud save. Values come back only in the order they
/// were written; ints, floats and bools have fixed sizes and strings carry their length.
/// </summary>
public class BelviriaByteSerializer
{
	private MemoryStream stream;
	private BinaryWriter writer;
	private BinaryReader reader;

	public BelviriaByteSerializer()
	{
		stream = new MemoryStream();
		writer = new BinaryWriter(stream);
	}

	public BelviriaByteSerializer(byte[] data)
	{
		stream = new MemoryStream(data);
		reader = new BinaryReader(stream);
	}

	/// <summary>
	/// Everything written so far.
	/// </summary>
	public byte[] ByteArray
	{
		get
		{
			writer.Flush();
			return stream.ToArray();
		}
	}

	public void Serialize(int value)
	{
		writer.Write(value);
	}

	public void Serialize(float value)
	{
		writer.Write(value);
	}

	public void Serialize(bool value)
	{
		writer.Write(value);
	}

	/// <summary>
	/// A null string (a player without a name) is written as an empty one.
	/// </summary>
	public void Serialize(string value)
	{
		writer.Write(value ?? string.Empty);
	}

	public int DeserializeInt()
	{
		return reader.ReadInt32();
	}

	public float DeserializeFloat()
	{
		return reader.ReadSingle();
	}

	public bool DeserializeBool()
	{
		return reader.ReadBoolean();
	}

	public string DeserializeString()
	{
		return reader.ReadString();
	}
}
