/*
 * Event arguments that carry the Message text for an ad that failed to load.
 */
using System;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public AdFailedToLoadEventArgs()
		{
			// the default constructor.
		}
		public string Message { get; set; }


       
	}
}
