/*
 * Pairs a product's display name with its application unique ID, both set once by the constructor
 * and then only readable.
 */
namespace FenroTix
{
public class ProductListing
{
	private string		name;
	private string		applicationUniqueID;


	public ProductListing( string name, string applicationUniqueID )
	{
		this.name = name;
		this.applicationUniqueID = applicationUniqueID;
	}

	public string		Name
	{
		get
		{
			return name;
		}
	}

	public string		ApplicationUniqueID
	{
		get
		{
			return applicationUniqueID;
		}
	}
}

}
