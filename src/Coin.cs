/*
 * A collectible coin. When the player or the hammer touches it, it destroys itself, plays its
 * pickup sound if one is set, and adds one coin at its position through GameControl.
 */
using Assets.GetOverIt.Framework.Systems;
using DraneTro.Audio;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider), typeof(Rigidbody))]
public class Coin : MonoComponent<Coin>
{
    public Rigidbody body;
    public UnityEvent onPicked;

    [HideInInspector]
    public bool destroyed;
    [HideInInspector]
    public Vector3 moveOrigin;

    [Space(15)]
    [Header("Звук при сборе монеты")]
    public AudioEvent audioEvent;

    void OnTriggerEnter(Collider other)
    {
        if (!destroyed && (other.transform.tag == "Player" || other.transform.tag == "Hammer"))
        {
            // Destroy takes effect later in the frame. The flag stops a second trigger from
            // counting the coin again and tells CoinSystem to stop moving it.
            destroyed = true;
            Destroy(gameObject);
            //Звук собирания монет

            if (audioEvent != null)
            {
                DraneTro.Audio.Audio.GetPlayer(audioEvent).Play();
            }

            FindObjectOfType<GameControl>().AddCoin(1, transform.position);
            
            if (onPicked != null)
            {
                onPicked.Invoke();
            }
        }
    }
}
