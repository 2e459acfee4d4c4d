/*
 * A pickup that grants its UpgradeType to the first PlayerBehaviour entering its trigger. It then
 * fires upgradeCollectedEvent and deactivates its GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

public class UpgradeBehaviour : MonoBehaviour
{
    public enum UpgradeType
    {
        /// <summary>
        /// These numeric values index Message.upgradeMessages, so reordering them changes which
        /// text is shown.
        /// </summary>
        AirJump = 0, Dash, HighJump, Glide, LifeUpgrade, SpeedUp
    }

    public UpgradeType type;
    public UnityEvent upgradeCollectedEvent;
    private bool gotUpgrade = false;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // This flag stops a second overlap from granting the upgrade again before deactivation
        // takes effect.
        if (gotUpgrade)
        {
            return;
        }
        PlayerBehaviour player = other.GetComponent<PlayerBehaviour>();

        if (player != null)
        {
            gotUpgrade = true;
            player.GetUpgrade(type);
            upgradeCollectedEvent.Invoke();
            gameObject.SetActive(false);
        }
    }
}
