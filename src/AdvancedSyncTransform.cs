/*
 * Smooths networked transforms on clients by buffering received snapshots and rendering the
 * children a fixed 0.1 s behind the current time. SetTransforms queues each incoming update
 * stamped with its local arrival time. LerpPosition moves a window of current and next snapshots
 * through that queue and interpolates between them. When data runs out it extrapolates from
 * velocity or holds the children still. Snapshot is a value type, so the window slots are updated
 * field by field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 2)]
public partial class AdvancedSyncTransform : SyncTransform
{
	/// <summary>
	/// The render delay in seconds. At 0.1 it is twice the 0.05 s transmit interval, so normally a
	/// later snapshot is already queued.
	/// </summary>
	private float interpolationStep;
	
	private bool extrapolate;
	
	private Queue<AdvancedSyncTransform.Snapshot> snapshots;
	
	private AdvancedSyncTransform.Snapshot previousSnapshot;
	
	private AdvancedSyncTransform.Snapshot currentSnapshot;
	
	private AdvancedSyncTransform.Snapshot nextSnapshot;
	
	public AdvancedSyncTransform()
	{
		this.snapshots = new Queue<AdvancedSyncTransform.Snapshot>();
	}
	
	/// <summary>
	/// These are assigned before base.Awake runs, so the base setup sees these values.
	/// </summary>
	protected override void Awake()
	{
		this.interpolationStep = 0.1f;
		this.transmitInterval = 0.05f;
		this.syncAngularVelocities = false;
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
		// Seeding all three slots with the start pose gives LerpPosition a window before any
		// network data has arrived.
		this.previousSnapshot = new AdvancedSyncTransform.Snapshot(this.startTransforms, Time.realtimeSinceStartup);
		this.currentSnapshot = new AdvancedSyncTransform.Snapshot(this.startTransforms, Time.realtimeSinceStartup);
		this.nextSnapshot = new AdvancedSyncTransform.Snapshot(this.startTransforms, Time.realtimeSinceStartup);
	}
	
	public Vector3 GetVelocity()
	{
		return this.nextSnapshot.transforms[0].velocity;
	}
	
	protected override void LerpPosition()
	{
		bool skipUpdate = false;
		float now = Time.realtimeSinceStartup;
		float renderTime = now - this.interpolationStep;
		float delay = 0f;
		// Shifts the window forward one queued snapshot at a time until next is no older than
		// renderTime.
		while (this.nextSnapshot.time < renderTime)
		{
			if (this.snapshots.Count > 0)
			{
				this.extrapolate = false;
				this.previousSnapshot.time = this.currentSnapshot.time;
				this.previousSnapshot.transforms = this.currentSnapshot.transforms;
				this.currentSnapshot.time = this.nextSnapshot.time;
				this.currentSnapshot.transforms = this.nextSnapshot.transforms;
				this.nextSnapshot = this.snapshots.Dequeue();
			}
			else
			{
				// With the queue empty, a lag of up to 0.1 s is extrapolated. Beyond that the
				// children are held still, and beyond 1 s network problems are also reported.
				delay = renderTime - this.nextSnapshot.time;
				if (delay > 1f)
				{
					skipUpdate = true;
					this.networkManager.NetworkProblemsDetected = true;
					break;
				}
				if (delay > 0.1f)
				{
					skipUpdate = true;
					break;
				}
				this.extrapolate = true;
				break;
			}
		}
		float snapshotInterval = this.nextSnapshot.time - this.currentSnapshot.time;
		float elapsed = renderTime - this.currentSnapshot.time;
		// Example: current at 10.00, next at 10.05 and renderTime 10.02 give t = 0.4. Vector2.Lerp
		// and Quaternion.Slerp clamp t to 0..1.
		float t = elapsed / snapshotInterval;
		for (int i = 0; i < this.children.Count; i++)
		{
			GameObject child = this.children[i];
			Vector2 fromPosition = this.currentSnapshot.transforms[i].position;
			Vector2 toPosition = this.nextSnapshot.transforms[i].position;
			float fromRotation = this.currentSnapshot.transforms[i].rotation;
			float toRotation = this.nextSnapshot.transforms[i].rotation;
			if (!skipUpdate)
			{
				if (this.extrapolate)
				{
					// Extrapolation moves the child by the newest velocity each frame, while
					// rotation still blends.
					this.children[i].transform.position += this.nextSnapshot.transforms[i].velocity * Time.deltaTime;
				}
				else
				{
					this.children[i].transform.position = Vector2.Lerp(fromPosition, toPosition, t);
				}
				child.transform.rotation = Quaternion.Slerp(Quaternion.Euler(0f, 0f, fromRotation), Quaternion.Euler(0f, 0f, toRotation), t);
			}
		}
	}
	
	protected override void SetTransforms(float[] positionsX, float[] positionsY, float[] rotations, float[] velocitiesX, float[] velocitiesY)
	{
		// Only clients buffer these values.
		if (this.isServer)
		{
			return;
		}
		if (this.children.Count == 0)
		{
			return;
		}
		AdvancedSyncTransform.Snapshot snapshot = default(AdvancedSyncTransform.Snapshot);
		snapshot.transforms = new SyncTransform.TransformInfo[this.children.Count];
		// Each array must have at least one entry per child, in child order.
		for (int i = 0; i < this.children.Count; i++)
		{
			snapshot.transforms[i].position.x = positionsX[i];
			snapshot.transforms[i].position.y = positionsY[i];
			snapshot.transforms[i].rotation = rotations[i];
			snapshot.transforms[i].velocity.x = velocitiesX[i];
			snapshot.transforms[i].velocity.y = velocitiesY[i];
		}
		// The arrival time is used, so the interpolation delay is measured from receipt.
		snapshot.time = Time.realtimeSinceStartup;
		this.snapshots.Enqueue(snapshot);
	}
}
