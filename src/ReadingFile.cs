using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// Reads a text file from a URL when started and logs its contents.
/// </summary>
public class ReadingFile : MonoBehaviour
{
    //For a file existing locally to work, you need the PATH + "file_name" and the file type (as in, the extension) 
    public string url = "file://c:/Users/ExampleUser/Desktop/textEXP.txt";
    private StreamReader _textreader;
    private string text = string.Empty;
    public Text mytext;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadFile());
    }
    IEnumerator LoadFile()
    {
       
        // The coroutine waits until the request finishes before reading the text.
        using (var www = new WWW(url)) 
         {
             yield return www;
            text = www.text;
             Debug.Log(text);
         }

    }
}
