/*
 * Draws an aim line for one ball. SetPlayer binds a BallController and picks the line colours.
 * After that, Update shows the line while the ball is in TurnSelf, hides it while Moving, and
 * redraws it each frame from the ball along its direction. Until SetPlayer is called, Update
 * returns at once.
 */
using UnityEngine;


[RequireComponent(typeof(LineRenderer))]
public class AimController : MonoBehaviour 
{
	#region Serialized fields
	public string sortingLayer = "Particles";
	public float length = 1.5f;
	#endregion

	#region Auto fields
	private LineRenderer lineRenderer;
	private BallController ballController;
	#endregion

	#region Unity methods
	private void Awake()
	{
		this.lineRenderer = GetComponent<LineRenderer>();
	}

	private void Start()
	{
		this.lineRenderer.sortingLayerName = this.sortingLayer;
	}

	private void Update()
	{
		if( this.ballController == null ) return;

		var state = this.ballController.GetState();

		if( state == BallState.TurnSelf && lineRenderer.enabled == false )
		{
			this.lineRenderer.enabled = true;
		}
		else if( state == BallState.Moving && this.lineRenderer.enabled == true )
		{
			this.lineRenderer.enabled = false;
		}

		// Any state other than TurnSelf or Moving keeps the visibility set by the last of those
		// two states.
		if( this.lineRenderer.enabled == false ) return;

		var ballPos = this.ballController.GetPosition();
		var ballDir = this.ballController.GetDirection();

		this.lineRenderer.SetPosition(0, ballPos);
		// The end point lies length units along the direction. With the default 1.5 and a unit
		// direction, the line is 1.5 units long.
		this.lineRenderer.SetPosition(1, ballPos + (ballDir * this.length));
	}
	#endregion

	#region Public methods
	public void SetPlayer(BallController ballController, bool outlineEnabled)
	{
		this.ballController = ballController;

		if( outlineEnabled )
		{
			this.gameObject.layer = this.ballController.gameObject.layer;
			this.lineRenderer.SetColors(Color.white, Color.white);
		}
		else
		{
			// Without outline, the line fades from the ball's colour to that colour at zero alpha
			// at its far end.
			var color = ballController.GetColor();
			var transparent = color;
			transparent.a = 0f;

			this.lineRenderer.SetColors(color, transparent);
		}
	}
	#endregion
}
