/*
 * Each frame sums the overtake and closeMove points. When the total rises above the shown score,
 * it flashes the increase as "+N" for one second before hiding it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable()]
public class score : MonoBehaviour
{
    public Text text;

    public Text scoreDiffer;
    public int  f;
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        f = GameObject.Find("Points").GetComponent<Points>().overtake + GameObject.Find("Points").GetComponent<Points>().closeMove;
        if (f > System.Convert.ToInt32(text.text))
            StartCoroutine_Auto(updateText());
        text.text = f.ToString();
    }

    public virtual IEnumerator updateText()
    {
        scoreDiffer.active = true;
        scoreDiffer.text = "+" + (f - System.Convert.ToInt32(text.text));
        yield return new WaitForSeconds(1);
        if (scoreDiffer.text.Length > 0)
            scoreDiffer.text = scoreDiffer.text.Substring(1, scoreDiffer.text.Length - 1);
        scoreDiffer.active = false;
    }
}
