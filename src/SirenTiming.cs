/// <summary>
/// Plain holder for a siren on/off flag and a float timer; both properties simply read and write
/// their backing fields.
/// </summary>
public class SirenTiming
{
		private bool _enabled;

		public bool enabled
		{
				get
				{
						return _enabled;
				}
				set
				{
						_enabled = value;
				}
		}

		private float _timer;

		public float timer
		{
				get
				{
						return _timer;
				}
				set
				{
						_timer = value;
				}
		}
}
