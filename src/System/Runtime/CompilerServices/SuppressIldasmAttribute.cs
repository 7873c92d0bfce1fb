namespace System.Runtime.CompilerServices
{
	/// <summary>
	/// Suppresses ILDASM attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module)]
	public sealed class SuppressIldasmAttribute : Attribute
	{
		#region Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="SuppressIldasmAttribute"/> class.
		/// </summary>
		public SuppressIldasmAttribute()
		{
		}

		#endregion
	}
}
