/*
 * Home screen script: loads the button click sound into Buttons, shows a quit prompt on Escape,
 * and quits once StaticClass.yesOrNo is set.
 */
using UnityEngine;

public class Home : MonoBehaviour
{
    public GameObject message;
    
    void Start()
    {
        Input.multiTouchEnabled = false;
        Buttons.audioBtnClip = Resources.Load<AudioClip>("Sounds/Chess/Buttons/75250__sounduser__click");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            message.SetActive(true);
        }

        if (StaticClass.yesOrNo)
        {
            StaticClass.yesOrNo = false;
            Debug.Log("Exit");
            Application.Quit();
        }
    }
}
