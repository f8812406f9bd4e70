/*
 * Holds a fixed static list of product listings that the static constructor fills once. The
 * private constructor prevents instances, and GetProductListings returns a new typed array on each
 * call.
 */
namespace FenroTix
{
using System.Collections;

public class ProductListings
{
	private static ArrayList		s_products;


	static ProductListings()
	{
		s_products = new ArrayList();

		// original Solnelio apps
		s_products.Add( new ProductListing("SolneLio Desktop Sharing", "A812C94D-2F0A-434d-B707-C5062AB1DD61") );

		// solnelio ZZ Fare
		s_products.Add( new ProductListing("ZZ Fare", "8DD45067-52B2-4301-97E6-122035599239") );
	}

	private ProductListings()
	{
	}


	public static ProductListing[]	GetProductListings()
	{
		return (ProductListing[])s_products.ToArray( typeof(ProductListing) );
	}
}
}
