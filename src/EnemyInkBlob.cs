/*
 * Moves an ink blob around a fixed ellipse centred on its start position and reacts when wires
 * cross it. Completed wires near the patrol area arrive over the "wire" message channel and are
 * kept in a list. CheckWires tests that list against the collider every frame, and destroyed wires
 * are dropped from it. Death can notify a puzzle controller and award a secret stickman.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyInkBlob : Enemy 
{
	public Vector2 patrolDistance = new Vector2(4,5);
	public Vector3 originalPosition;
	public float patrolTime = 6f;
	public bool clockwise;
	private float _offset;
	private float _patrolRadiusSqr;
	private List<WireDrawing> _wires;
	public bool derp;
	public bool colorBuddyIntimidator;
	private PuzzleControllerLevel3Middle _puzzleController;

	public TextAsset easterEgg;
	
	private ParticleSystem _ink;
	
	private float _localTime;

	protected override void Start () 
	{
		base.Start();
		originalPosition = transform.position;
		if(derp)
		{
			GetComponentInChildren<Animator>().SetTrigger("Derp");
		}
		// A random phase keeps blobs that share a patrolTime from moving in step.
		_offset = Random.Range(0f, patrolTime);
		_wires = new List<WireDrawing>();
		Messenger.instance.Subscribe("wire", OnWireMessage);
		
		// The larger semi-axis, squared, bounds which wires are tracked: (4,5) gives 25, a 5-unit
		// radius.
		if(patrolDistance.x > patrolDistance.y)
		{
			_patrolRadiusSqr = patrolDistance.x * patrolDistance.x;
		}
		else
		{
			_patrolRadiusSqr = patrolDistance.y * patrolDistance.y;
		}
		
		_puzzleController = FindObjectOfType(typeof(PuzzleControllerLevel3Middle)) as PuzzleControllerLevel3Middle;
		
		_ink = GetComponentInChildren<ParticleSystem>();
		
		health = 30f;
	}
	
	protected override void UpdateAlive() 
	{
		base.UpdateAlive();
		
		if(currentAction == CreatureAction.Frozen)
			return;
		
		_localTime += Time.deltaTime;
		// Position is computed from elapsed time rather than moved step by step. With patrolTime 6
		// and time plus offset of 1.5, val is 0.25 and the angle 90 degrees, so the blob sits 5
		// units (patrolDistance.y) along +z from its origin.
		float val = ((_localTime + _offset)%patrolTime)/patrolTime;
		if(clockwise) val = 1 - val;
		float angle = Mathf.Lerp(0f,(360f * Mathf.Deg2Rad),val);
		float x = patrolDistance.x * Mathf.Cos(angle) + originalPosition.x;
		float y = patrolDistance.y * Mathf.Sin(angle) + originalPosition.z;
		Vector3 destinationPos = new Vector3(x, originalPosition.y, y);
		// This points from the new position back to the old one, opposite to travel. The attack
		// trigger is aimed from it with a 60 or 120 degree turn depending on direction, or 90 when
		// the ellipse is more than twice as wide as deep.
		Vector3 facingVec =  transform.position - destinationPos;
		transform.position = destinationPos;
		int attackAngle = clockwise? 60 : 120;
		if(patrolDistance.x > patrolDistance.y * 2) attackAngle = 90;
		if(attackTrigger)
			attackTrigger.transform.localRotation = Quaternion.LookRotation(facingVec, Vector3.up) * Quaternion.Euler(0, attackAngle, 0);
		CheckWires();
	}
	public void CheckWires()
	{
		for(int i = 0; i < _wires.Count; i++)
		{
			WireDrawing wire = _wires[i];
			bool crossed = false;
			// A wire already crossed is skipped, so each wire fires the Wire animation at most
			// once.
			if(wire.wireState != WireState.Crossed)
			{
				for(int j = 0; j < wire.lines.Count && !crossed; j++)
				{
					Line line = wire.lines[j];
					for(int k = 1; k < line.abstractPoints.Count;k++)
					{
						
						Vector3 p1 = line.abstractPoints[k - 1];
						Vector3 p2 = line.abstractPoints[k];
						Vector3 ray = (p2 - p1).normalized;
						
						Ray r = new Ray(p1, ray);
						
						bool intersects = false;
						float intersectionDistance;
						// A segment counts only if the ray hit falls within the segment's length,
						// or if the segment starts inside the bounds.
						if(collider.bounds.IntersectRay(r, out intersectionDistance))
						{
							if(intersectionDistance <= Vector3.Distance(p1, p2))
							{
								intersects = true;
							}
						}
						else if(collider.bounds.Contains(p1))
						{
							intersects = true;
						}
						if(intersects)
						{
							crossed = true;
							wire.wireState = WireState.Crossed;
							animator.SetTrigger("Wire");
							// The break ends this line, and the !crossed test stops the remaining
							// lines.
							break;
						}
					}
				}
			}
		}
	}
	
	public void OnWireMessage(Message message)
	{
		WireDrawing wire = message.sender as WireDrawing;
		if(message.message == "complete")
		{
			// The squared distance from the wire's bounds to the patrol centre is compared with
			// the squared radius.
			if(wire.bounds.SqrDistance(originalPosition) <= _patrolRadiusSqr)
			{
				_wires.Add(wire);
			}
		}
		else if(message.message == "destroyed")
		{
			_wires.Remove(wire);
		}
	}
	
	public override bool Die ()
	{
		GetComponentInChildren<ParticleSystem>().Stop();
		// Only an intimidator reports its death, and only if a puzzle controller was found in
		// Start.
		if(colorBuddyIntimidator)
		{
			if(_puzzleController)
			{
				_puzzleController.IntimidatorKilled();
			}
		}
		return base.Die ();
	}
	
	public override void DeathComplete ()
	{
		if(easterEgg)
		{
			GameScreen.instance.GiveSecretStickman(easterEgg);
		}
		base.DeathComplete ();
	}
	
	private void OnDestroy()
	{
		if(Messenger.instance)Messenger.instance.Unsubscribe("wire", OnWireMessage);
	}
	
	public override void OnIced(){
		
		base.OnIced();
		
	}
	
	protected override void OnThaw(){
		
		base.OnThaw();
		
	}
}
