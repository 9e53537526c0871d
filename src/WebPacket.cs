/*
 * Holds one web request and its reply as text. Fields pushed into m_send are serialized to JSON in
 * m_data, then Encode scrambles m_data in place for posting. A reply takes the reverse path:
 * SetData stores the text, Decode unscrambles it, and Deserialize parses it into m_recv for
 * haveKey, GetInt and GetString. Each step replaces m_data, so the calls must run in that order.
 */
using System.Collections.Generic;
using System.Text;
using JsonFx.Json;

public class WebPacket
{
	private Dictionary<string, string> m_send = new Dictionary<string, string>();
   	private Dictionary<string, object> m_recv = new Dictionary<string, object>();
    private string m_data = string.Empty;

    /// <summary>
    /// 웹 패킷
    /// </summary>
    public WebPacket()
    {
    }

    /// <summary>
    /// 웹 패킷
    /// </summary>
    public WebPacket(string id)
    {
        // id is the first field, so a later Push with the key id throws, because Dictionary.Add
        // rejects duplicates.
        m_send.Add("id", id);
    }

    /// <summary>
    /// 데이터 전송 버퍼 얻기
    /// </summary>
    public string GetData()
    {
        return m_data;
    }

    public void SetData(string value)
    {
        m_data = value;
    }

    /// <summary>
    /// 데이터 전송 버퍼 얻기
    /// </summary>
    public Dictionary<string, string> GetSendBuffer()
    {
        return m_send;
    }

    #region [ Insert ]
    /// <summary>
    /// 직렬화 (json)
    /// </summary>
    public void Serialize()
    {
        m_data = JsonWriter.Serialize(m_send);
    }

    /// <summary>
    /// 역직렬화 (json)
    /// </summary>
    public void Deserialize()
    {
        m_recv = JsonReader.Deserialize<Dictionary<string, object>>(m_data);
    }

    /// <summary>
    /// 스트링 쓰기
    /// </summary>
    public void Push(string key, string value)
    {
        // Any duplicate key throws ArgumentException.
        m_send.Add(key, value);
    }
    #endregion

    #region [ Get ]

    /// <summary>
    /// 해당 정보가 있는지 확인
    /// </summary>
    public bool haveKey(string key)
    {
        // A key that is present with a JSON null value also counts as absent.
        if( m_recv.ContainsKey(key) == false || m_recv[key] == null )
        {
            return false;
        }
        return true;
    }

    public int GetInt(string key)
    {
        // A missing key throws KeyNotFoundException; a value whose text is not an integer throws
        // FormatException.
        return int.Parse(m_recv[key].ToString());
    }

    public string GetString(string key)
    {
        return m_recv[key].ToString();
    }

    #endregion

    #region [ Crypt ]

    public void Encode(string key)
    {
        StringBuilder msg = new StringBuilder(m_data.Length);

        for (int i = 0; i < m_data.Length; i++) 
        {
            // XORs each character with the key character at the same position modulo the key
            // length. With a two-character key, positions 0, 2 and 4 use the first and positions
            // 1, 3 and 5 the second.
            char a = key[i % key.Length];
            char b = (char)(m_data[i] ^ a);
            msg.Append(b);
        }
        string data = msg.ToString();
        
        // The result is Util's MD5Sum of the plain JSON, followed by the UTF-8 bytes of the
        // scrambled text in Base64.
        m_data = Util.Instance().MD5Sum(m_data) + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(data));
    }

    public void Decode(string key)
    {
        // Expects all of m_data to be Base64; each decoded byte, not each character, is XORed with
        // the key.
        byte[] bytes = System.Convert.FromBase64String(m_data);
        StringBuilder msg = new StringBuilder(256);

        for (int i = 0; i < bytes.Length; i++)
        {
            char a = key[i % key.Length];
            char b = (char)(bytes[i] ^ a);
            msg.Append(b);
        }
        m_data = msg.ToString();
    }
    #endregion
}
