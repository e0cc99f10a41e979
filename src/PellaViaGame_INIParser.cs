using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// An INI file of "[Section]" lines each followed by "key=value" lines (the value is all after the
/// first '=', so URLs keep their query strings). Open reads the file (a missing one is empty),
/// WriteValue changes it in memory and Close writes it back when anything changed.
/// </summary>
public class PellaViaGame_INIParser
{
    private string _path;
    private readonly Dictionary<string, Dictionary<string, string>> _sections = new Dictionary<string, Dictionary<string, string>>();
    private bool _changed;

    public void Open(string path)
    {
        _path = path;
        _sections.Clear();
        _changed = false;
        if (!File.Exists(path))
        {
            return;
        }
        Dictionary<string, string> section = null;
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            int eq = line.IndexOf('=');
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                section = getSection(line.Substring(1, line.Length - 2));
            }
            else if (section != null && eq > 0)
            {
                section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }
    }

    /// <summary>The keys and values of the section, or null when the file has no such section.</summary>
    public Dictionary<string, string> GetOneSection(string section)
    {
        Dictionary<string, string> values;
        return _sections.TryGetValue(section, out values) ? values : null;
    }

    public void WriteValue(string section, string key, string value)
    {
        getSection(section)[key] = value;
        _changed = true;
    }

    public void Close()
    {
        if (_changed)
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, Dictionary<string, string>> section in _sections)
            {
                text.Append('[').Append(section.Key).Append("]\n");
                foreach (KeyValuePair<string, string> pair in section.Value)
                {
                    text.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
                }
            }
            File.WriteAllText(_path, text.ToString());
        }
        _sections.Clear();
        _changed = false;
    }

    private Dictionary<string, string> getSection(string name)
    {
        Dictionary<string, string> values;
        if (!_sections.TryGetValue(name, out values))
        {
            values = new Dictionary<string, string>();
            _sections[name] = values;
        }
        return values;
    }
}
