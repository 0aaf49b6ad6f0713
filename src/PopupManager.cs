/*
 * Scene component that only registers itself as PopupManager.Instance when it starts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour
{

    public static PopupManager Instance { get; private set; }

    private void Start()
    {
        PopupManager.Instance = this;
    }

    private void Update()
    {

    }
}
