/*
 * Shows one car prefab as a preview. SetCar first removes the current preview car, then
 * instantiates the new prefab under this object and moves it to the spawn point. Clear destroys
 * the first CarBehavior found among the children.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarPreview : MonoBehaviour
{
    [SerializeField] private Transform _spawn = null;

    public void SetCar(CarContentInfoScriptable carInfo)
    {
        Clear();

        // spawn car, position it correctly, set it as trigger 
        GameObject car = Instantiate(carInfo.Prefab, transform);
        car.GetComponent<CarBehavior>().InitCar(1, 1, true);
        car.transform.position = _spawn.position;
    }

    public void Clear()
    {
        CarBehavior car = GetComponentInChildren<CarBehavior>();
        if (car != null)
        {
            Destroy(car.gameObject);
        }
    }
}
