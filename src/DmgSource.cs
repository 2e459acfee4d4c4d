/*
 * Damages any PlayerBehaviour that touches this object, through either a solid collision or a
 * trigger. It hands GetDamaged a knockback direction, the player collider that was hit, and dmg.
 */
using UnityEngine;

public class DmgSource : MonoBehaviour
{

    public int dmg;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        Collider2D collider = coll.collider;
        PlayerBehaviour playerBehaviour = collider.GetComponent<PlayerBehaviour>();
        if (playerBehaviour != null)
        {
            // The first contact's normal, negated, becomes the knockback direction. The player's
            // own collider is passed so GetDamaged can ignore hits on anything but its main
            // collider.
            playerBehaviour.GetDamaged(-coll.contacts[0].normal, collider, dmg);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        PlayerBehaviour playerBehaviour = other.GetComponent<PlayerBehaviour>();
        if (playerBehaviour != null)
        {
            Collider2D collider = GetComponent<Collider2D>();

            // ColliderDistance2D.normal points from this collider toward the player's, so the
            // knockback pushes the player away from the source.
            playerBehaviour.GetDamaged(collider.Distance(other).normal, other, dmg);
        }
    }
}
