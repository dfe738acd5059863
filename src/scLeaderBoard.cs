/*
 * Fills a scrolling list with leaderboard rows fetched from AMGAPI for the all-time, monthly or
 * weekly board; the all-time board is loaded each time the panel is enabled. Each fetch shows the
 * wait panel. On success it destroys the old rows, then instantiates one item per returned row
 * showing rank, nickname, score and the two meta values, and marks the player's own row. Where two
 * consecutive rows skip ranks, three placeholder rows go between them. A failed fetch shows an
 * error message, and the wait panel is hidden in both cases.
 */
using UnityEngine;
using UnityEngine.UI;

public class scLeaderBoard : MonoBehaviour
{

    public RectTransform content;
    public scContentItem item;
    public ToggleGroup TimeTG;
    /// <summary>
    /// Holds the previous row while a list is built so a gap in ranks can be spotted; it is reset
    /// to null before each build.
    /// </summary>
    private AMGAPI.LeaderboardRow RowPref = null;

    void OnEnable()
    {
        ShowLeaderBoardAll();
    }

    public void ShowLeaderBoardAll()
    {
        MenuManager.instance.Wait.SetActive(true);
        // Rows are replaced only when the request succeeds; on failure the previous list stays.
        AMGAPI.GetLeaderboard(SaveData.Key_score, AMGAPI.LeaderboardType.AllTime, x =>
        {
            if (x.status.status == AMGAPI.ResultStatus.Success)
            {
                // Destroy takes effect at the end of the frame, so the old children are still
                // under content while the new rows are added, and they disappear afterwards.
                foreach (Transform t in content)
                {
                    Destroy(t.gameObject);
                }
                RowPref = null;

                foreach (AMGAPI.LeaderboardRow l in x.rows)
                {
                    // Rank 5 followed by rank 9 differs by 4, which is more than 1, so three
                    // placeholder rows go in before rank 9; ranks 5 and 6 sit next to each other
                    // with nothing between.
                    if (RowPref != null)
                        if (l.rank - RowPref.rank > 1)
                            CreateTempItem();

                    GameObject g = Instantiate(item.gameObject);
                    RectTransform rowRT = g.GetComponent<RectTransform>();
                    // SetParent keeps the world position by default, so local position and scale
                    // are set afterwards to seat the row in the content.
                    g.transform.SetParent(content);
                    rowRT.localPosition = Vector2.zero;
                    rowRT.localScale = Vector2.one;
                    g.transform.GetComponent<scContentItem>().Owner.SetActive(l.isOwner);
                    g.transform.GetComponent<scContentItem>().Rank.text = l.rank.ToString();
                    g.transform.GetComponent<scContentItem>().User.text = Fa.Fix(l.nickname.ToString());
                    g.transform.GetComponent<scContentItem>().HiScore.text = l.score.ToString();
                    g.transform.GetComponent<scContentItem>().TotalKill.text = l.meta1.ToString();
                    g.transform.GetComponent<scContentItem>().HeadShot.text = l.meta2.ToString();
                    RowPref = l;
                }
            }
            else
            {
                ShowErorr();
            }
            // Runs after either branch, so the wait panel is hidden once the callback completes,
            // whichever way the request went.
            MenuManager.instance.Wait.SetActive(false);
        });
    }

    /// <summary>
    /// The same steps as the all-time view, run against the monthly board.
    /// </summary>
    public void ShowLeaderBoardMount()
    {
        print("Mount");
        MenuManager.instance.Wait.SetActive(true);
        AMGAPI.GetLeaderboard(SaveData.Key_score, AMGAPI.LeaderboardType.Monthly, x =>
        {
            if (x.status.status == AMGAPI.ResultStatus.Success)
            {
                RowPref = null;
                foreach (Transform t in content)
                {
                    Destroy(t.gameObject);
                }
                foreach (AMGAPI.LeaderboardRow l in x.rows)
                {
                    if (RowPref != null)
                        if (l.rank - RowPref.rank > 1)
                            CreateTempItem();

                    GameObject g = Instantiate(item.gameObject);
                    RectTransform rowRT = g.GetComponent<RectTransform>();
                    g.transform.SetParent(content);
                    rowRT.localPosition = Vector2.zero;
                    rowRT.localScale = Vector2.one;
                    g.transform.GetComponent<scContentItem>().Owner.SetActive(l.isOwner);
                    g.transform.GetComponent<scContentItem>().Rank.text = l.rank.ToString();
                    g.transform.GetComponent<scContentItem>().User.text = Fa.Fix(l.nickname.ToString());
                    g.transform.GetComponent<scContentItem>().HiScore.text = l.score.ToString();
                    g.transform.GetComponent<scContentItem>().TotalKill.text = l.meta1.ToString();
                    g.transform.GetComponent<scContentItem>().HeadShot.text = l.meta2.ToString();
                    RowPref = l;
                }
            }
            else
            {
                ShowErorr();
            }
            MenuManager.instance.Wait.SetActive(false);
        });
    }

    /// <summary>
    /// The same steps as the all-time view, run against the weekly board.
    /// </summary>
    public void ShowLeaderBoardWeekly()
    {
        print("Week");
        MenuManager.instance.Wait.SetActive(true);
        AMGAPI.GetLeaderboard(SaveData.Key_score, AMGAPI.LeaderboardType.Weekly, x =>
        {
            if (x.status.status == AMGAPI.ResultStatus.Success)
            {
                RowPref = null;
                foreach (Transform t in content)
                {
                    Destroy(t.gameObject);
                }
                foreach (AMGAPI.LeaderboardRow l in x.rows)
                {
                    if (RowPref != null)
                        if (l.rank - RowPref.rank > 1)
                            CreateTempItem();

                    GameObject g = Instantiate(item.gameObject);
                    RectTransform rowRT = g.GetComponent<RectTransform>();
                    g.transform.SetParent(content);
                    rowRT.localPosition = Vector2.zero;
                    rowRT.localScale = Vector2.one;
                    g.transform.GetComponent<scContentItem>().Owner.SetActive(l.isOwner);
                    g.transform.GetComponent<scContentItem>().Rank.text = l.rank.ToString();
                    g.transform.GetComponent<scContentItem>().User.text = Fa.Fix(l.nickname.ToString());
                    g.transform.GetComponent<scContentItem>().HiScore.text = l.score.ToString();
                    g.transform.GetComponent<scContentItem>().TotalKill.text = l.meta1.ToString();
                    g.transform.GetComponent<scContentItem>().HeadShot.text = l.meta2.ToString();
                    RowPref = l;
                }
            }
            else
            {
                ShowErorr();
            }
            MenuManager.instance.Wait.SetActive(false);
        });

    }

    /// <summary>
    /// Placeholder rows use the same item template, with empty fields, "...." as the name and the
    /// owner marker off.
    /// </summary>
    public void CreateTempItem()
    {
        for (int i = 0; i < 3; i++)
        {
            GameObject g = Instantiate(item.gameObject);
            RectTransform rowRT = g.GetComponent<RectTransform>();
            g.transform.SetParent(content);
            rowRT.localPosition = Vector2.zero;
            rowRT.localScale = Vector2.one;
            g.transform.GetComponent<scContentItem>().Owner.SetActive(false);
            g.transform.GetComponent<scContentItem>().Rank.text = string.Empty;
            g.transform.GetComponent<scContentItem>().User.text = "....";
            g.transform.GetComponent<scContentItem>().HiScore.text = string.Empty;
            g.transform.GetComponent<scContentItem>().TotalKill.text = string.Empty;
            g.transform.GetComponent<scContentItem>().HeadShot.text = string.Empty;
        }
    }

    /// <summary>
    /// Also hides the wait panel itself; the fetch callbacks hide it again after calling this.
    /// </summary>
    public void ShowErorr()
    {
        MenuManager.instance.Wait.SetActive(false);
        Message.Instance.Show_Message(4, 3, 4, 4);
    }
}
