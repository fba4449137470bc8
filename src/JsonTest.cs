/*
 * Runs scratch checks set up in the Inspector. Run applies the regex built from patten to line,
 * and TestParse parses str_t into an integer.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public class JsonTest : MonoBehaviour
{

    public string value;
    public List<string> value2;
    public string modified;

    public string line = "ADDR=1234;NAME=ZHANG;PHONE=6789|ADDR=5678;NAME=[名字];PHONE=11552";
    public string patten = "NAME=(.+);";
    public bool useEIActive = false;
    
    public List<GameObject> gos = new List<GameObject>();

    public Regex reg
    {
        get
        {
            // A new Regex is built on each access, so Run builds one for Match and another for
            // Matches.
            return new Regex(patten);
        }
    }
    public void Run()
    {
        // The greedy (.+) reaches the last ';', so the sample line gives one match:
        // "NAME=ZHANG;PHONE=6789|ADDR=5678;NAME=[名字];".
        value = reg.Match(line).Value;

        var list = new List<string>();
        var matches = reg.Matches(line);
        foreach (Match match in matches)
        {
            list.Add(match.Value);
        }

        value2 = list;
        modified = line.Replace("[名字]", "杨");
    }

    public string str_t;
    public int int_str;
    public void TestParse()
    {
        // int.Parse throws on null, empty or non-numeric input.
        int_str = int.Parse(str_t);
    }

    public int a;
    public int b;

    public float v
    {
        // This is 1000 raised to a-b, so a=2 and b=1 give 1000, and a=0 and b=1 give 0.001.
        get { return Mathf.Pow(1000,a-b); }
    }

}
