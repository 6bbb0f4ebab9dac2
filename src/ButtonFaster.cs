/*
 * Logs a debug message whenever OnPointerDown or OnPointerUp is called on it.
 */
using UnityEngine;

public class ButtonFaster : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
    
    public void OnPointerDown()
    {
        Debug.Log("OnPointerDown");
    }

    public void OnPointerUp()
    {
        Debug.Log("OnPointerUp");
    }
}
