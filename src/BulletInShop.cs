/*
 * The bullet that flies across the guns pane's preview; the garage stops it whenever the panes
 * are cleared.
 */
using UnityEngine;

public class BulletInShop : MonoBehaviour
{
    public Animation anim;
    public GameObject bullet;

    public void StopAnim()
    {
        anim.Stop();
        bullet.SetActive(false);
    }
}
