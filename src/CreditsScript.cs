using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CreditsScript : MonoBehaviour
{
    /// <summary>
    /// Column order in each CSV line.
    /// </summary>
    private enum CreditsTable
    {
        FirstName,
        LastName,
        Title,
        Teeam
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void LoadScene(string sceneName)
    {
        // Set the time scale for the scene being loaded
        if (sceneName == "Credits")
            Time.timeScale = 1;
        if (sceneName == "SolviTroGame")
            Time.timeScale = 0;

        SceneManager.LoadScene(sceneName);
    }

    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public void ReadCreditsFile()
    {
        // Directory of the credits file
        string dir = Path.Combine(".", "Assets", "Script", "UI", "Credits", "credits_list.csv");

        // openning file and reading it
        FileInfo fi = new FileInfo(dir);
        // The relative path resolves against the working directory; OpenText throws if the file
        // does not exist.
        using var sr = fi.OpenText();

        // Keep record of the latest prefab in the scene
        int idx = 1;
        string line;

        // Text object fill
        var text = GameObject.Find("CreditsText");
        // Falls by 30 per row, so rows sit at -30, -60 and so on.
        float spaceLine = 0;

        // a do statement is needed to deal the end of files.
        do
        {
            // read each lines
            line = sr.ReadLine();

            Debug.Log("DEBUG: line <" + idx + "> :" + line);

            // ReadLine returns null at the end of the file.
            if (line == null)
                break;

            // Split is the funciton that will parse the string specified by the delimeter ",".
            string[] items = line.Split(',');

            // combine the first and second to create fullname
            string fullname = items[(int)CreditsTable.FirstName] + " "
                + items[(int)CreditsTable.LastName];
            // A line with fewer than four comma-separated fields throws here, and a comma inside a
            // field shifts every column after it.
            string title = items[(int)CreditsTable.Title];
            string group = items[(int)CreditsTable.Teeam];

            // prefab variable that hold __CreditsTeamName
            string prefab = "credit_" + items[(int)CreditsTable.FirstName] + "_"
                + items[(int)CreditsTable.LastName];

            Debug.Log(prefab + ":" + fullname + ":" + title);

            // Named credit_First_Last; two people with the same name produce objects with the same
            // name.
            GameObject single_text = new GameObject(prefab);
            Text single_text_UI = single_text.AddComponent<Text>();
            single_text_UI.text = fullname;
            single_text_UI.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;

            // Setting up the scene
            single_text.transform.SetParent(text.transform);

            // Move to around the center of the canvas
            single_text.transform.Translate(160, 240, 0);

            // Giving some space between objects so that the names do not overlap
            spaceLine -= 30;
            // Each row ends up at (160, 240 + spaceLine) from where it was parented.
            single_text.transform.Translate(0, spaceLine, 0);

            // Fix the size of the window and center it
            RectTransform rt = single_text.GetComponent<RectTransform>();
            // A height of 30 matches the row spacing, so rows touch without overlapping.
            rt.sizeDelta = new Vector2(300, 30);

            // idx only numbers the debug log.
            idx++;
        } while (line != null);
    }
}
