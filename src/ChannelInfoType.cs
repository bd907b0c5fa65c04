/*
 * Holds a channel's settings as strings plus one background colour, and raises OnUpdate after
 * every property assignment so listeners can refresh. Each setter stores the value first and then
 * calls FireUpdateEvent, so handlers already see the new value. No comparison with the old value
 * is made, so assigning the same value again still raises the event.
 */
namespace BelveBex
{
    using System.Drawing;

    public class ChannelInfoType
	{
		#region Events

		/// <summary>
		/// Raised with this object as sender and an empty EventArgs; handlers run synchronously
		/// inside the setter that changed the value.
		/// </summary>
		public event System.EventHandler OnUpdate;

		#endregion Events

		#region Member Properties

		private string applicationType;

		public string ApplicationType
		{
			get { return applicationType; }
			set 
			{
				applicationType = value;
				FireUpdateEvent();	
			}
		}

		private string startCenter;

		public string StartCenter
		{
			get { return startCenter; }
			set 
			{
				startCenter = value;
				FireUpdateEvent();	
			}
		}

		private string stopSpan;

		public string StopSpan
		{
			get { return stopSpan; }
			set 
			{
				stopSpan = value;
				FireUpdateEvent();	
			}
		}

		private string additionalProcessing;

		public string AdditionalProcessing
		{
			get { return additionalProcessing; }
			set 
			{
				additionalProcessing = value;
				FireUpdateEvent();	
			}
		}



		/// <summary>
		/// Starts as "Normal" rather than null, unlike the other string settings.
		/// </summary>
		private string operationMode = "Normal";

        public string OperationMode
		{
            get { return operationMode; }
			set 
			{
                operationMode = value;
				FireUpdateEvent();	
			}
		}

		private string ifbw;

		public string IfBw
		{
			get { return ifbw; }
			set 
			{
				ifbw = value;
				FireUpdateEvent();	
			}
		}

		private string calOnOff;

		public string CalOnOff
		{
			get { return calOnOff; }
			set 
			{
				calOnOff = value;
				FireUpdateEvent();	
			}
		}

        /// <summary>
        /// Defaults to the system control colour until a caller assigns another.
        /// </summary>
        private Color calOnOffBkgColor = SystemColors.Control;

        public Color CalOnOffBkgColor
        {
            get { return calOnOffBkgColor; }
            set 
            {
                calOnOffBkgColor = value;
                FireUpdateEvent();
            }
        }
		#endregion Member Properties

		#region Private Methods

		/// <summary>
		/// The null check skips raising the event when no handler is attached.
		/// </summary>
		void FireUpdateEvent()
		{
			if(OnUpdate != null)
			{
				OnUpdate(this,new System.EventArgs());
            }
        }
        #endregion Private Methods
    }
}
