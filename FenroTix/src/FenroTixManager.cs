namespace FenroTix
{
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;


/// <summary>
/// Purchase, validation, update checks and manual activation each run on their own STA thread while
/// the caller blocks. Keys prefixed "CSTK:" are checked locally instead of by the native calls.
/// </summary>
unsafe public class FenroTixManager
{
	// forward declarations of eLink.dll library
	[DllImport("eLink.dll")] private static extern bool eSellerInstall();
	[DllImport("eLink.dll")] private static extern bool eSellerPurchase(
		[MarshalAs(UnmanagedType.LPStr)] string embeddedWebstoreRefNum,
		[MarshalAs(UnmanagedType.LPStr)] string skuID,
		[MarshalAs(UnmanagedType.LPStr)] string previewCertificate,
		[MarshalAs(UnmanagedType.BStr)] out string serialNumber);
	[DllImport("eLink.dll")] private static extern bool eSellerValidate(
		[MarshalAs(UnmanagedType.LPStr)] string publisherID,
		[MarshalAs(UnmanagedType.LPStr)] string activationSetID,
		[MarshalAs(UnmanagedType.LPStr)] string serialNumber);
	[DllImport("eLink.dll")] private static extern void eSellerCheckForUpdate(
		[MarshalAs(UnmanagedType.LPStr)] string embeddedWebstoreRefNum,
		[MarshalAs(UnmanagedType.LPStr)] string skuID,
		[MarshalAs(UnmanagedType.LPStr)] string previewCertificate);
	[DllImport("eLink.dll")] private static extern bool eSellerManualActivate(
		[MarshalAs(UnmanagedType.LPStr)] string publisherID,
		[MarshalAs(UnmanagedType.LPStr)] string activationSetID,
		[MarshalAs(UnmanagedType.LPStr)] string serialNumber,
		[MarshalAs(UnmanagedType.LPStr)] string titlePreface);
	[DllImport("eLink.dll")] private static extern int LoadBuyNowImage(byte* buffer, int bufferLength);


	private IFenroTixSerialNumberStore	serialNumberStore;
	private string		publisherID;
	private string		webstoreRefNum;
	private string		skuID;
	private string		previewCertificate;
	private string		activationSetID;
	private string		companyName;
	private string		applicationUniqueID;


	///<summary>
	/// Constructs an FenroTixManage object with a given FenroTixSerialNumberStore.
	///</summary>
	public FenroTixManager( IFenroTixSerialNumberStore serialNumberStore )
	{
		this.serialNumberStore = serialNumberStore;
		// The preview certificate is read from the store only once. Later changes in the store
		// aren't seen unless PreviewCertificate is set.
		this.previewCertificate = serialNumberStore.PreviewCertificate;
	}


	///<summary>
	/// Gets or sets the serial number in the current serial number store.
	///</summary>
	public string		SerialNumber
	{
		get
		{
			return serialNumberStore.SerialNumber;
		}
		set
		{
			serialNumberStore.SerialNumber = value;
		}
	}

	///<summary>
	/// Gets or sets the publisher's ID.
	///</summary>
	public string		PublisherID
	{
		get
		{
			return publisherID;
		}
		set
		{
			publisherID = value;
		}
	}

	///<summary>
	/// Gets or sets the publisher's fenroTix Web Store ReferenceID.
	///</summary>
	public string		WebstoreRefNum
	{
		get
		{
			return webstoreRefNum;
		}
		set
		{
			webstoreRefNum = value;
		}
	}

	///<summary>
	/// Gets or sets the publisher's fenroTix Web Store SKU ID.
	///</summary>
	public string		SkuID
	{
		get
		{
			return skuID;
		}
		set
		{
			skuID = value;
		}
	}

	///<summary>
	/// Gets or sets the preview certificate.
	///</summary>
	public string		PreviewCertificate
	{
		get
		{
			return previewCertificate;
		}
		set
		{
			previewCertificate = value;
		}
	}

	///<summary>
	/// Gets or sets the activation set ID.
	///</summary>
	public string		ActivationSetID
	{
		get
		{
			return activationSetID;
		}
		set
		{
			activationSetID = value;
		}
	}

	///<summary>
	/// Gets or sets the company name for manual activation.
	///</summary>
	public string		CompanyName
	{
		get
		{
			return companyName;
		}
		set
		{
			companyName = value;
		}
	}

	///<summary>
	/// Gets or sets the app unique ID for custom licensing.
	///</summary>
	public string		ApplicationUniqueID
	{
		get
		{
			return applicationUniqueID;
		}
		set
		{
			applicationUniqueID = value;
		}
	}



	///<summary>
	/// Checks if the client has fenroTix installed.
	///</summary>
	public bool		CheckInstall()
	{
		return eSellerInstall();
	}

	///<summary>
	/// Performs a purchase by using the information the object has.
	///</summary>
	public bool		Purchase()
	{
		FenroTixThreadWorker worker = new FenroTixThreadWorker( new FenroTixThreadCallback(PurchaseCallback), null );
		worker.Start();
		worker.Wait();
		// Result stays null if the callback never sets it, and null counts as false.
		return (worker.Result is bool) && (bool)worker.Result;
	}

	///<summary>
	/// Callback function to purchase in a separate thread.
	///</summary>
	private void		PurchaseCallback( FenroTixThreadWorker worker )
	{
		string		sn;
		bool		purchased = eSellerPurchase( WebstoreRefNum, SkuID, PreviewCertificate, out sn );
		// The store is updated only on success, so a failed purchase leaves the previous serial in
		// place.
		if ( purchased )
			serialNumberStore.SerialNumber = sn;

		worker.Result = purchased;
	}


	///<summary>
	/// Validates the current serial number.
	///</summary>
	public bool		Validate()
	{
		FenroTixThreadWorker worker = new FenroTixThreadWorker( new FenroTixThreadCallback(ValidateCallback), null );
		worker.Start();
		worker.Wait();
		return (worker.Result is bool) && (bool)worker.Result;
	}

	///<summary>
	/// Callback function to validate in a separate thread.
	///</summary>
	private void		ValidateCallback( FenroTixThreadWorker worker )
	{
		// SerialNumber hits the store on every access. Reading it once keeps the prefix check and
		// the validation on the same value.
		string		sn = this.SerialNumber;
		if ( IsCustomKey(sn) )
			worker.Result = ValidateCustomKey( sn );
		else
			worker.Result = eSellerValidate( PublisherID, ActivationSetID, sn );
	}

	///<summary>
	/// Determines whether a key is a custom key generated by FenroTix.
	///</summary>
	private bool		IsCustomKey( string key )
	{
		const string		CUSTOM_KEY_PREFIX = "CSTK:";

		bool	hasPrefix = key != null && key.StartsWith(CUSTOM_KEY_PREFIX);
		// A bare "CSTK:" with nothing after it is not a custom key and goes to native validation.
		if ( hasPrefix && (key.Length > CUSTOM_KEY_PREFIX.Length) )
			return true;

		return false;
	}

	///<summary>
	/// Validates a custom key generated by FenroTix.
	///</summary>
	private bool		ValidateCustomKey( string key )
	{
		const string		CUSTOM_KEY_PREFIX = "CSTK:";

		bool	hasPrefix = key != null && key.StartsWith(CUSTOM_KEY_PREFIX);
		if ( hasPrefix && (key.Length > CUSTOM_KEY_PREFIX.Length) )
			return FenroTix.CustomLicense.ValidateCustomLicense( this.ApplicationUniqueID, key.Substring(CUSTOM_KEY_PREFIX.Length) );

		return false;
	}


	///<summary>
	/// Sees if there are any updates available.
	///</summary>
	public void		CheckForUpdate()
	{
		FenroTixThreadWorker worker = new FenroTixThreadWorker( new FenroTixThreadCallback(CheckForUpdateCallback), null );
		worker.Start();
		worker.Wait();
	}

	///<summary>
	/// Callback function to check for update in a separate thread.
	///</summary>
	private void		CheckForUpdateCallback( FenroTixThreadWorker worker )
	{
		// Displays the latest available version information
		eSellerCheckForUpdate( WebstoreRefNum, SkuID, PreviewCertificate );
	}



	///<summary>
	/// Performs a manual activation by using the information the object has.
	///</summary>
	public bool		ManualActivate()
	{
		FenroTixThreadWorker worker = new FenroTixThreadWorker( new FenroTixThreadCallback(ManualActivateCallback), null );
		worker.Start();
		worker.Wait();
		return (worker.Result is bool) && (bool)worker.Result;
	}

	///<summary>
	/// Callback function to ManualActivate in a separate thread.
	///</summary>
	private void		ManualActivateCallback( FenroTixThreadWorker worker )
	{
		// Custom keys never reach native activation. They are only rechecked locally, so this
		// succeeds exactly when Validate would.
		if ( !IsCustomKey(this.SerialNumber) )
			worker.Result = eSellerManualActivate( PublisherID, ActivationSetID, SerialNumber, CompanyName );
		else
			worker.Result = ValidateCustomKey( this.SerialNumber );
	}



	///<summary>
	/// Returns an image representing a 'Buy Now' button.
	///</summary>
	public static Image		GetBuyNowImage()
	{
		int			length;
		byte[]		imageBytes = null;

		// The first call with a null buffer and zero length returns the required size. The second
		// call fills the buffer and must report exactly that size.
		length = LoadBuyNowImage(null, 0);
		imageBytes = new byte[length];
		// Pinning keeps the array from moving while native code writes into it. A length of zero
		// throws here, because element 0 doesn't exist.
		fixed ( byte *buffer = &imageBytes[0] )
		{
			int		result = LoadBuyNowImage(buffer, length);
			if ( result != length )
				throw new Exception("Unable to load 'Buy Now' image.");
		}

		// The stream stays open because Image.FromStream needs it for the image's lifetime.
		System.IO.MemoryStream		ms = new System.IO.MemoryStream(imageBytes);
		Image		image = Image.FromStream(ms);
		return image;
	}
}

}
