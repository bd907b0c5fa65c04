namespace BelveBex
{
    // to abstract channel for IVANController
    internal interface IVanSystemController
    {
		/// <summary>
		/// Receives the channel as the public IChannel view, not as a concrete type.
		/// </summary>
		void OnActiveChannelChanged(IChannel channel);
		void ChannelMax();
		System.Drawing.Color BackgroundColor { get; set; }
	}
}
