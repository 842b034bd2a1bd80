/*
 * Loads a localised string table from the XML text asset that matches the language EtceteraFacade
 * detected, then serves entries by numeric id. Start runs after every Awake in the scene, so the
 * facade's language is already set when the asset is picked. LoadResource parses the XML into
 * FDic. GetString works only after Start has found the facade.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;


[RequireComponent(typeof(EtceteraFacade))]
public class ResourceStringManager : MonoBehaviour
{
	#region Handle Multi-Language

	EtceteraFacade FetceteraFacade;
	public TextAsset ENGLISH;
	public TextAsset ZH_HANT;
	public TextAsset ZH_HANS;
	public TextAsset JAPAN;
	public TextAsset KOREA;
	
	/// <summary>
	/// Keyed by the number that follows the first character of each name attribute.
	/// </summary>
	private Dictionary<uint,string> FDic = new Dictionary<uint, string>();
	#endregion
	
	#region Mono Function
	void Awake()
	{
	}

	void Start()
	{
		FetceteraFacade = gameObject.GetComponent<EtceteraFacade>();
		if( FetceteraFacade == null ) {
			Debug.LogError("No " + typeof(EtceteraFacade).Name + " can't work");
			return;
		}
		TextAsset XmlLanguage = null;
		switch( FetceteraFacade.CurrentLanguage )
		{
			case EtceteraFacade.SysLanguage.English:
				XmlLanguage = ENGLISH;
				break;
			case EtceteraFacade.SysLanguage.Zh_hant:
				XmlLanguage = ZH_HANT;
				break;
			case EtceteraFacade.SysLanguage.Zh_hans:
				XmlLanguage = ZH_HANS;
				break;
			case EtceteraFacade.SysLanguage.Japan:
				XmlLanguage = JAPAN;
				break;
			case EtceteraFacade.SysLanguage.Korea:
				XmlLanguage = KOREA;
				break;
		}
		// A null asset for the chosen language is logged inside LoadResource and leaves FDic
		// empty.
		LoadResource(XmlLanguage);
	}
	#endregion
	
	private void	LoadResource( TextAsset ta )
	{
		if( ta == null ) {
			Debug.LogError("No resource asset.");
			return;
		}
		
		try {
			XmlDocument _xmlDic = new XmlDocument();
			// A null resolver keeps the parser from fetching external DTDs or entities.
			_xmlDic.XmlResolver = null;
			using( StringReader sr = new StringReader( GetXMLText(ta)) )
				_xmlDic.Load(sr);
			
			// Only string elements directly under a root element named resources are read.
			XmlNodeList _xmlList = _xmlDic.SelectNodes("resources/string");
			
			foreach( XmlNode _xn in _xmlList )
			{
				string _strKey = _xn.Attributes["name"].Value;
				// Drops the first character of the name and parses the rest, e.g. "s42" gives key
				// 42. A non-numeric rest, a missing name or a duplicate key throws. The catch
				// below logs it and keeps the entries added before the failure.
				uint _uintKey = uint.Parse( _strKey.Substring(1));
				FDic.Add(_uintKey,_xn.InnerText);
			}
		}catch {
			Debug.LogError("解析" + ta.name + "錯誤, 國際化字串無法使用.");
		}
	}
	
	/// <summary>
	/// 去除BOM 32bit
	/// </summary>
	/// <param name="ta">XML檔案 不能有BOM 32bit </param>
	/// <returns></returns>
	private string GetXMLText(TextAsset ta)
	{
		// Checks for the three-byte UTF-8 byte order mark by reading bytes 0 to 2, so an asset
		// shorter than three bytes throws inside LoadResource's try.
		bool _XML_BOM = ((ta.bytes[0]==0xef && ta.bytes[1] == 0xbb && ta.bytes[2] == 0xbf));
		string _strXmlAll = string.Empty;
		if( _XML_BOM ) {
			// Decoding the raw bytes with a UTF-8 StreamReader drops the mark, so XmlDocument.Load
			// gets plain text.
			using(StreamReader sr = new StreamReader( new MemoryStream(ta.bytes),Encoding.UTF8 )) {
				_strXmlAll = sr.ReadToEnd();
			}
		}else {
			_strXmlAll = ta.text;
		}
		return _strXmlAll;
	}

	public string GetString(uint id)
	{
		// FetceteraFacade is set only in Start, so calls before then return an empty string; an
		// unknown id returns the literal "No Value".
		if( FetceteraFacade == null )
		{
			Debug.LogError("Didn't initialize correctly, no string found.");
			return string.Empty;
		}
		if(!FDic.ContainsKey(id))
		{
			return "No Value";
		}
		return FDic[id];
	}
}
