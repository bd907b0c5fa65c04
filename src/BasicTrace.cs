/*
 * Defines two trace kinds. BasicTrace is a plain Trace: its graph-type getter reads the stored
 * field, and its setter goes through the base Trace setter. SubTrace is a lower trace tied to a
 * host Trace. It takes its color, graph-type collection, id, state and focus events from the host,
 * and ignores writes to those. It keeps its own limit controller, rendering resources and current
 * graph object. Drawing and mouse events go to that graph object. Limit lines are drawn only while
 * the host's limit controller is showing.
 */
using System;
using System.Collections.Generic;
using AC_MiddleTierPublic;
using AC_CommonUtilities;
using System.Drawing;
using BelveBex.GraphObjects;

namespace BelveBex
{
	internal class BasicTrace : Trace
	{
		internal BasicTrace(MTEnum.TraceEnum id)
				: base(id)
		{
		}

		internal BasicTrace()
			:base()
		{
		}

		/// <summary>
		/// The getter reads the backing field directly, but assignment goes through the base
		/// setter, so whatever the base does on a change still runs.
		/// </summary>
		public override MTEnum.GraphTypeEnum CurrentGraphType
		{
			get { return this.currentGraphType; }
			set
			{
				base.CurrentGraphType = value;
			}
		}
	}


	internal class SubTrace : BasicTrace
	{
		/// <summary>
		/// This is the trace whose color, graph types, id, state and focus handling this lower
		/// trace reuses. It is set only in the constructor.
		/// </summary>
		internal Trace hostTrace;

		/// <summary>
		/// Uses the parameterless base constructor, so no trace id is given here; TraceId is read
		/// from the host instead.
		/// </summary>
		internal SubTrace(Trace hostTrace)
		{
			this.hostTrace = hostTrace;
		}

		public override ILimitController LimitController
		{
			get	{ return this.limitController; }
			set	{
				// A null assignment is ignored and the previous controller stays. A non-null
				// controller also hands its lower-trace limit collection to the limit line
				// controller, so Render draws the lower limits.
				if( value != null )
				{
					this.limitController = value;
					this.limitLineController.LimitCollection = value.LowerTraceLimitCollection;
				}
			}
		}
		
		public override Color Color
		{
			get { return this.hostTrace.Color; }
			// The empty setter means the color always follows the host.
			set { }
		}
		
		public override Dictionary<MTEnum.GraphTypeEnum, InnerTrace> GraphTypeCollection
		{
			get { return this.hostTrace.GraphTypeCollection; }
			set { }
		}
		
		public override MTEnum.TraceEnum TraceId
		{
			get { return this.hostTrace.TraceId; }
		}
		
		public override IRenderingSources RenderingResources
		{
			get
			{
				return this.renderingResources;
			}
			set
			{
				// The raw resources are kept, and the getter returns a wrapper built around a
				// LowerTraceCoordinateHelper for the host control. Any exception from building the
				// wrapper is written to the console and rethrown.
				this.rawRenderingResources = value;
				try
				{
					this.renderingResources = new RenderingSourcesClass(
						new LowerTraceCoordinateHelper(value.hostControl),value);
				}
				catch( Exception e )
				{
					Console.WriteLine( e.Message );
					throw;
				}
			}
		}
		
		public override TraceState TraceState
		{
			get { return this.hostTrace.TraceState; }
			set { }
		}
		
		public override MTEnum.GraphTypeEnum CurrentGraphType
		{
			get { return this.currentGraphType; }
			// Assignments are ignored; only SetGraphObjectDirect changes the graph type.
			set { }
		}
		
		public override void SetGraphObjectDirect( InnerTrace graphicObjectInput,
						MTEnum.GraphTypeEnum graphtype )
		{
			this.currentGraphObject = graphicObjectInput;
			this.currentGraphType = graphtype;
		}

		public override void FireTraceOnFocusEvent(bool active)
		{
		  this.hostTrace.FireTraceOnFocusEvent(active);
		}
		
		protected override void ChangeNumPoint( int value )
		{
			numerOfPoint = value;
			// Fewer than two points puts the rect marker into single-point mode. For example,
			// value 1 gives IsSinglePoint true and value 5 gives false.
			if( value < 2 )
			{
				if( this.rectMarkerController != null )
					this.rectMarkerController.IsSinglePoint = true;
			}
			else
			{
				if( this.rectMarkerController != null )
					this.rectMarkerController.IsSinglePoint = false;
			}
			
			// GraphTypeCollection returns the host's dictionary, so this loop sets the point count
			// and graticule flag on the host's inner traces.
			if( this.GraphTypeCollection.Count > 0 )
			{
				foreach( KeyValuePair<MTEnum.GraphTypeEnum, InnerTrace> kvp in this.GraphTypeCollection )
				{
					kvp.Value.NumerOfPoint = value;
					kvp.Value.Graticule.IsNumPointChanged= true;
				}
			}

			if( this.SubTrace != null )
				((Trace)this.SubTrace).NumerOfPoint = value;
		}
		
		public override void Render()
		{
			try
			{
				if( !this.IsHide )
				{
					this.CurrentGraphObject.Render( this );
					
					// Limit lines need a limit collection here, but the showing flag is read from
					// the host's controller, not from this trace's own.
					if( this.LimitLineController.LimitCollection != null &&
						this.hostTrace.LimitController.IsShowing )
					{
						this.LimitLineController.Draw( this );
					}
					// No markers for lower trace.
				}
			}
			catch( Exception e )
			{
				Console.WriteLine( e.Message );
				throw;
			}
		}
		
		public override void OnHostControlResize( object sender, EventArgs e )
		{
			// Nothing doing for lower trace.
		}
		
		public override void DrawGradicule()
		{
			if( !this.IsHide )
			{
    	    	this.CurrentGraphObject.DrawGradicule( this );
			}
		}
		
		public override bool OnMouseUpEvent(Point mousePoint)
		{
			return this.CurrentGraphObject.OnMouseUpEvent( this, mousePoint );
		}
		
		public override bool OnMouseMoveEvent(Point mousePoint)
		{
			return this.CurrentGraphObject.OnMouseMoveEvent( this, mousePoint );
		}
		
		public override bool OnMouseDownEvent(Point mousePoint)
		{
			return this.CurrentGraphObject.OnMouseDownEvent( this, mousePoint );
		}
	}
}
