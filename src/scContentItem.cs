/*
 * Holds the UI references for one leaderboard row: rank, user, head shots, total kills and high
 * score, plus an Owner object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography.X509Certificates;

public class scContentItem : MonoBehaviour
{
    public Text Rank;
    public Text User;
    public Text HeadShot;
    public Text TotalKill;
    public Text HiScore;
    public GameObject Owner;


    
}
