/*
 * Moves a camera rig against the ship's recent velocity changes, so the view lags behind
 * acceleration. Start caches the ship's rigidbody, the rig's resting local position and an iTween
 * hashtable. Update stores each frame's velocity change in a ring buffer, averages it, turns the
 * inverted average into a clamped offset and eases the rig there through iTween.MoveUpdate.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Used for the camera movemnt so it follows the ship at a delay
/// </summary>
public class FollowTargetDelay : MonoBehaviour
{
    public float FollowTime = 0.1f;
    public float OffsetMultiplier = 1.5f;
    public float MaxOffset = 1;
    public int NumberOfPreviousFramesTakenIntoAccountForVelocity = 5;
    public Transform Cameras;
    private Hashtable _ht_MoveUpdate;
    private Vector3[] _velocityOverTheLastXFrames;
    private int _positionInVelocityArray;
    private Vector3 _basicOffset;
    private Vector3 _lastVelocity;
    private Rigidbody _playerShipRigidbody;

    private void Start()
    {
        _playerShipRigidbody = GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().GameObjectReference().rigidbody;
        _ht_MoveUpdate = new Hashtable() {{"position", Vector3.zero}, {"islocal", true}, {"time", FollowTime}};
        _velocityOverTheLastXFrames = new Vector3[NumberOfPreviousFramesTakenIntoAccountForVelocity];
        _basicOffset = Cameras.localPosition;
    }

    private static Vector3 GetMedian (Vector3[] pVectors)
    {
        int numValues = pVectors.Length;
        int halfwayIndex = numValues / 2;
        return (numValues % 2 != 0) ? pVectors[halfwayIndex] : (pVectors[halfwayIndex] + pVectors[halfwayIndex - 1]) / 2;
    }

    private void Update()
    {
        if (_playerShipRigidbody == null)
            return;

        Vector3 actVelocityChange = _playerShipRigidbody.velocity - _lastVelocity;
        _lastVelocity = _playerShipRigidbody.velocity;

        // At the end of the buffer the write index wraps to 0, so the oldest entry is overwritten.
        if (_positionInVelocityArray < _velocityOverTheLastXFrames.Length)
        {
            _velocityOverTheLastXFrames[_positionInVelocityArray] = actVelocityChange;
            _positionInVelocityArray++;
        }
        else
        {
            _positionInVelocityArray = 0;
            _velocityOverTheLastXFrames[_positionInVelocityArray] = actVelocityChange;
            _positionInVelocityArray++;
        }

        Vector3 velocitySum = Vector3.zero;
        foreach (Vector3 v in _velocityOverTheLastXFrames)
        {
            velocitySum += v;
        }

        // Slots not yet written stay zero, so early averages are smaller; with 5 slots and a
        // single change of (5,0,0), the average is (1,0,0).
        Vector3 velocitySumAverage = (velocitySum/_velocityOverTheLastXFrames.Length);

        // With multiplier 1.5, an average of (1,0,0) gives (-1.5,0,0), clamped to length 1 as
        // (-1,0,0), then added to the resting offset.
        Vector3 offset = Vector3.ClampMagnitude(( - velocitySumAverage) * OffsetMultiplier, MaxOffset) + _basicOffset;

        _ht_MoveUpdate["position"] = offset;

        iTween.MoveUpdate(Cameras.gameObject, _ht_MoveUpdate);
    }
}
