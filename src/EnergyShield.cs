/*
 * Shows a shield object for a set time and reports immunity while it is up; Update counts the
 * timer down and turns the shield off when it expires.
 */
using UnityEngine;

public class EnergyShield : MonoBehaviour
{
    public GameObject energyShield;

    private bool _immune;
    private float _timer;

    // Use this for initialization
    void Start()
    {
        DisableEnergyShield();
    }

    // Update is called once per frame
    void Update()
    {
        _timer -= Time.deltaTime;
        if (_timer <= 0 && _immune)
        {
            DisableEnergyShield();
        }
    }

    public void EnableEnergyShield(float activeTime)
    {
        Color color = energyShield.GetComponent<SpriteRenderer>().color;
        energyShield.SetActive(true);
        _immune = true;
        // A new call replaces any remaining time, even with a shorter one.
        _timer = activeTime;
    }

    public void DisableEnergyShield()
    {
        Color color = energyShield.GetComponent<SpriteRenderer>().color;
        energyShield.SetActive(false);
        _immune = false;
    }

    public bool IsImmune()
    {
        return _immune;
    }
}
