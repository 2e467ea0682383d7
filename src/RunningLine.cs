/*
 * Scrolls a UI Text as a looping banner. On enable the text is copied into a StringBuilder and a
 * coroutine starts. Every delay seconds, at the end of the frame, it rotates the characters one
 * place and writes them back.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Text;

public class RunningLine : MonoBehaviour
{
    StringBuilder str;

	public Text text;

    float timer;

    public float delay;

    public bool forward = true;

     void OnEnable()
    {
        str = new StringBuilder(text.text);
        StartCoroutine(ScrollText());
        this.timer = 0f;
    }


    #region [UPDATE]

	IEnumerator ScrollText()
	{

        while (true)
        {

            yield return new WaitForSeconds(delay);
            yield return new WaitForEndOfFrame();
            
           char memory;
           // Forward moves the last character to the front, e.g. ABCD becomes DABC; backward moves
           // the first to the end, giving BCDA.
           if (forward) memory = str[str.Length - 1];
           else
           memory = str[0];


            if (forward)
            for (var i = 0; i < str.Length ; i++)
            {
                var a = str[i];
                str[i] = memory;
                memory = a;
            }
            else
                for (var i = str.Length-1; i >=0 ; i--)
                {
                    var a = str[i];
                    str[i] = memory;
                    memory = a;
                }

            text.text = str.ToString();

        }
	}

	void Update()
    {
    }
    #endregion
}
