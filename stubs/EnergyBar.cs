// Stand-in for the energy bar asset, the health bar widget: valueCurrent is the value it shows.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public int valueCurrent;
}
