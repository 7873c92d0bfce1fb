namespace System.Runtime.CompilerServices
{

	/// <summary> <p>Shields an assembly or module from being disassembled by ildasm.exe.</p> </summary>
	[AttributeUsage( AttributeTargets.Assembly | AttributeTargets.Module )]
	public sealed class SuppressIldasmAttribute : Attribute
	{
        /// <summary>
        /// Carries no state; applying it to an assembly or module is its only effect.
        /// </summary>
        public SuppressIldasmAttribute()
		{
            
        }
	}
}
