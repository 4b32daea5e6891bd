/*
 * Lowers a spike object from above the top of the view down to its bottom edge and raises it back.
 * A state field drives the movement, and FixedUpdate reads it on every physics step. Invoke shows
 * the spikes and starts the descent, Stop freezes them where they are, Retract sends them up at a
 * slow or fast speed, and Reset snaps them back to the top and hides them. The component also
 * filters candidate spawn positions, keeping those clear of colliders on one physics layer.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class SuddenDeathSpikes : MonoBehaviour, ISuddenDeath
{
    private SuddenDeathState _state;

    private GameObject _spikes;
    private Transform _spikesTransform;

    /// <summary>
    /// Speeds are in world units per second and are multiplied by Time.fixedDeltaTime on each step;
    /// at a 0.02 s step, the descent moves 0.2 units.
    /// </summary>
    private float _descentSpeed = -10f;
    private float _ascentSpeed = 2f;
    private float _fastRetractSpeed = 25;

    private Vector3 _downStep;
    private Vector3 _upStep;
    private Vector3 _fastRetractStep;
    private Vector3 _lowestPosition;
    private Vector3 _highestPosition;

    // Use this for initialization
    void Awake()
    {
        _downStep = new Vector3(0, _descentSpeed, 0);
        _upStep = new Vector3(0, _ascentSpeed, 0);
        _fastRetractStep = new Vector3(0, _fastRetractSpeed, 0);

        _state = SuddenDeathState.Inactive;

        // The top position is 50 units above the top-centre of the view, so hidden spikes sit out
        // of sight; the bottom position is the bottom-centre.
        Vector3 highestPosition = Camera.main.ViewportToWorldPoint(
            new Vector3(.5f, 1, Camera.main.nearClipPlane));
        _highestPosition = highestPosition + new Vector3(0, 50, 0);

        _lowestPosition = Camera.main.ViewportToWorldPoint(
            new Vector3(.5f, 0, Camera.main.nearClipPlane));

        _spikes = (GameObject)GameObject.Instantiate(
                Resources.Load("Sudden Death Prefabs/Spikes"),
                _highestPosition,
                Quaternion.identity);
        _spikes.transform.parent = this.gameObject.transform;
        _spikesTransform = _spikes.transform;
        // The spikes start hidden at the top, and only Invoke shows them.
        _spikes.SetActive(false);
    }

    void FixedUpdate()
    {
        switch (_state)
        {
            case SuddenDeathState.Inactive:
                break;
            case SuddenDeathState.Descending:
                _spikesTransform.position += _downStep * Time.fixedDeltaTime;
                // Snapping to the exact lowest position matters because Invoke compares against it
                // with Equals to detect spikes that are already down.
                if(_spikesTransform.position.y <= _lowestPosition.y)
                {
                    _spikesTransform.position = _lowestPosition;
                    _state = SuddenDeathState.Stationary;
                }
                break;
            case SuddenDeathState.Ascending:
                _spikesTransform.position += _upStep * Time.fixedDeltaTime;
                // The spikes are hidden only after reaching the top, so they stay visible for the
                // whole climb.
                if (_spikesTransform.position.y >= _highestPosition.y)
                {
                    _spikesTransform.position = _highestPosition;
                    _state = SuddenDeathState.Inactive;
                    _spikes.SetActive(false);
                }
                break;
            case SuddenDeathState.FastRetracting:
                _spikesTransform.position += _fastRetractStep * Time.fixedDeltaTime;
                if (_spikesTransform.position.y >= _highestPosition.y)
                {
                    _spikesTransform.position = _highestPosition;
                    _state = SuddenDeathState.Inactive;
                    _spikes.SetActive(false);
                }
                break;
            case SuddenDeathState.Stationary:
                break;
        }
    }

    public void Retract(bool fastRetract)
    {
        // Ignored while Inactive, so hidden spikes are never moved. A retract during the descent
        // reverses direction from the current height.
        if(_state != SuddenDeathState.Inactive) {
            if (fastRetract) {
                _state = SuddenDeathState.FastRetracting;
            }
            else {
                _state = SuddenDeathState.Ascending;
            }
        }
    }

    public void Invoke()
    {
        // Spikes already fully down stay put instead of moving again.
        if(_spikesTransform.position.Equals(_lowestPosition))
        {
            _state = SuddenDeathState.Stationary;
        }
        else if(_spikesTransform.position.y > _lowestPosition.y)
        {
            _state = SuddenDeathState.Descending;
        }
        _spikes.SetActive(true);
    }

    public void Stop()
    {
        // Stationary does nothing in FixedUpdate, so Stop holds the spikes, still visible, at
        // whatever height they reached.
        _state = SuddenDeathState.Stationary;
    }

    public void Reset()
    {
        // Snaps straight to the top without animation, whatever the current state.
        _spikesTransform.position = _highestPosition;
        _state = SuddenDeathState.Inactive;
        _spikes.SetActive(false);
    }

    public List<Vector3> GetFreeSpawnPositions(List<Vector3> positions)
    {
        List<Vector3> freePositions = new List<Vector3>();
        // 1 << 8 = 256, a mask that selects only layer 8.
        int mask = 1 << 8;
        foreach (Vector3 pos in positions)
        {
            // A position is kept only if no collider on that layer overlaps a circle of radius 50
            // around it; an empty input gives an empty list.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(pos, 50f, mask);
            if (colliders.Length == 0)
            {
                freePositions.Add(pos);
            }
        }
        return freePositions;
    }

    public Utils.SuddenDeathType GetSuddenDeathType()
    {
        return Utils.SuddenDeathType.Spikes;
    }
}
