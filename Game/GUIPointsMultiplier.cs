/*
 * A short-lived "Nx" score popup. Over Lifetime seconds it drifts by MovementAmount and its text
 * fades out, after which it raises GUIPointsDestroyed and destroys itself.
 */
using UnityEngine;
public class GUIPointsMultiplier : MonoBehaviour
{
    private int _multiplier;

    #region Editor variables

    public TextMesh Text;
    public Vector3 MovementAmount;
    public float Lifetime = 2f;

    #endregion

    #region Events

    public delegate void GUIPointsDestroyedEventHandler(GUIPointsMultiplier sender, GUIPointsDestroyedEventArgs e);

    public event GUIPointsDestroyedEventHandler GUIPointsDestroyed;

    #endregion

    /// <summary>
    /// Setting the value rewrites the text at once, so Text must be assigned first; 4 displays as
    /// "4x".
    /// </summary>
    public int Multiplier
    {
        get { return _multiplier; }
        set
        {
            _multiplier = value;
            Text.text = _multiplier + "x";
        }
    }

    private void Start()
    {
        // The destruction timer and both tweens share Lifetime, so the popup is removed as the
        // fade and movement finish.
        Invoke("DestroyThis", Lifetime);
        iTween.MoveAdd(gameObject,
                       iTween.Hash("amount", MovementAmount, "time", Lifetime, "easetype", iTween.EaseType.linear));
        iTween.FadeTo(Text.gameObject, 0f, Lifetime);
    }

    private void DestroyThis()
    {
        // Listeners are told before the object is destroyed, and the event args carry its game
        // object.
        if (GUIPointsDestroyed != null)
            GUIPointsDestroyed(this, new GUIPointsDestroyedEventArgs(gameObject));
        Destroy(gameObject);
    }
}

public class GUIPointsDestroyedEventArgs
{
    public GUIPointsDestroyedEventArgs(GameObject gameObjectReference)
    {
        GameObjectReference = gameObjectReference;
    }

    public GameObject GameObjectReference { get; private set; }
}
