/*
 * Start matches a one-digit-in-braces pattern against "{1}" and discards the result.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class Test : MonoBehaviour {

    public Test()
    { }

    void Awake()
    { }
                    
	void Start () {
        string txt = "{1}";
        Regex regex = new Regex(@"\{[0-9]\}");
        Match m = regex.Match(txt);
    }
    	
	void Update () {
	
	}
}
