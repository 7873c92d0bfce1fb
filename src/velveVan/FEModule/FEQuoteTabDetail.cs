/*
 * Holds the settings for one quote tab: a quote type, its display name, a tab position and the
 * products listed under it. Callers build an instance with one of the constructors and then grow
 * the product list through the Add methods. Those methods append to whatever list ListAllProduct
 * refers to at that moment.
 */
using belriNo;
using belriNo.Abstractmodel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace velveVan.FEModule
{
	/// <summary>
	/// Tracks one quote tab. QuoteType and TabIndex hold -1 until given real values.
	/// </summary>
	public class FEQuoteTabDetail
	{
		private List<FXClientProductParam> _listAllProduct;

		private string _sQuoteTypeName;

		private int _nQuoteType;

		private int _nTabIndex;

		public List<FXClientProductParam> ListAllProduct
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _listAllProduct;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_listAllProduct = value;
			}
		}

		public string QuoteTypeName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sQuoteTypeName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_sQuoteTypeName = value;
			}
		}

		public int QuoteType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _nQuoteType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_nQuoteType = value;
			}
		}

		public int TabIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _nTabIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_nTabIndex = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FEQuoteTabDetail()
		{
			// Starting with an empty list lets AddProduct and AddAllProduct run on an instance
			// built by either of the first two constructors.
			_listAllProduct = new List<FXClientProductParam>();
			_nQuoteType = -1;
			_nTabIndex = -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FEQuoteTabDetail(string sQuoteTypeName, int nQuoteType) : this()
		{
			QuoteTypeName = sQuoteTypeName;
			QuoteType = nQuoteType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FEQuoteTabDetail(List<string> listPerferenceProduct, List<FXClientProductParam> listAllProduct, string sQuoteTypeName, int nQuoteType)
		{
			// This constructor does not chain to this(), so it keeps the caller's list reference.
			// Later adds show up in the caller's list, and a null argument makes the Add methods
			// throw.
			ListAllProduct = listAllProduct;
			QuoteTypeName = sQuoteTypeName;
			QuoteType = nQuoteType;
			TabIndex = -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddProduct(FXClientProductParam product)
		{
			// Duplicates are kept, and products stay in the order they were added.
			ListAllProduct.Add(product);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddAllProduct(List<FXClientProductParam> productList)
		{
			ListAllProduct.AddRange(productList);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddList(List<string> from, List<string> to)
		{
			// Appends each item of from to the end of to, in order, without clearing to first. The
			// instance's own fields are not touched.
			for (int i = 0; i < from.Count; i++)
			{
				to.Add(from[i]);
			}
		}
	}
}
