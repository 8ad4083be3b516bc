// Stand-in for the INI reader the scripts call, handing on to the ini-parser-netstandard package.
using IniParser.Model;
using IniParser.Parser;

public class INIParser {
	IniData m_data;

	public void OpenFromString (string str) { m_data = new IniDataParser ().Parse (str); }

	public string ReadValue (string section, string key, string defaultValue) {
		KeyDataCollection keys = m_data.Sections [section];
		return keys == null || keys [key] == null ? defaultValue : keys [key];
	}

	public void Close () { m_data = null; }
}
