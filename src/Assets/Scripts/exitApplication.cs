using UnityEngine;

public class exitApplication : MonoBehaviour
{
    public PageActions actions;
    void Update()
    {
        //CHECK IF INPUT WAS RECIEVED FROM the BACK BUTTON on android
        if (Input.GetKeyDown(KeyCode.Escape))//gallery close is here
        {
            // Back closes one open panel per press, checked in order gallery, specs, legals; the
            // app quits only when none is open.
            if (actions.isGalleryOpen())
            {
                actions.QuitGallery();
            }
            else if (actions.isSpecsOpen())
            {
                actions.QuitSpecs();
            }
            else if (actions.isLegalsOpen())
            {
                actions.QuitLegals();
            }
            else
            {
                Application.Quit();
            }
            
        }

    }
}
