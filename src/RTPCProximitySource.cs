/*
 * Drives a game parameter from the player's distance. Within range the value rises linearly to
 * peakValue at zero distance; outside range, or when inactive, it decays toward zero by one unit
 * per second.
 */
using UnityEngine;

public class RTPCProximitySource : MonoBehaviour
{
    public string rtpc;
    public float peakValue;
    public float range;

    public bool active = false;

    private float _currentValue;

    private void Update()
    {
        if (active && Player.PlayerShip != null)
        {
            float distance = Vector3.Distance(transform.position, Player.PlayerPosition);
            if (distance < range)
            {
                // E.g. range 100, distance 25 and peakValue 8 give 75/100 × 8 = 6.
                float span = range - distance;
                float interp = span / range;
                _currentValue = peakValue * interp;
            }
            else
            {
                _currentValue = Mathf.MoveTowards(_currentValue, 0f, Time.deltaTime);
            }
        }
        else
        {
            _currentValue = Mathf.MoveTowards(_currentValue, 0f, Time.deltaTime);
        }

        Debug.Log(_currentValue);

        Manager<SoundManager>.Instance.wwiseBridge.SetRTPC(rtpc, _currentValue);
    }
}
