/*
 * Enables one generator and road-pool pair chosen by the saved level and renames them GENERATOR
 * and poolingRoad: level 0 uses gC and pC, 1 uses gS and pS, 2 uses gD and pD.
 */
using System;
using UnityEngine;

[Serializable()]
public class levelInit : MonoBehaviour
{
    public Transform pD;
    public Transform pS;
    public Transform pC;
    public Transform gD;
    public Transform gS;
    public Transform gC;
    public virtual void Start()
    {
        // A missing level key reads as 0, so it selects the first pair; values other than 0, 1 or
        // 2 enable nothing.
        if (PlayerPrefs.GetInt("level") == 0)
        {
            gC.gameObject.name = "GENERATOR";
            pC.gameObject.name = "poolingRoad";
            gC.gameObject.SetActive(true);
            pC.gameObject.SetActive(true);
        }
        else
            if (PlayerPrefs.GetInt("level") == 1)
            {
                gS.gameObject.name = "GENERATOR";
                pS.gameObject.name = "poolingRoad";
                gS.gameObject.SetActive(true);
                pS.gameObject.SetActive(true);
            }
            else
                if (PlayerPrefs.GetInt("level") == 2)
                {
                    gD.gameObject.name = "GENERATOR";
                    pD.gameObject.name = "poolingRoad";
                    gD.gameObject.SetActive(true);
                    pD.gameObject.SetActive(true);
                }
    }

    public virtual void Update()
    {
    }
}
