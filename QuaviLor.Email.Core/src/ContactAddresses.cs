/*
 * Holds one postal address whose fields all start as empty strings. State reads and writes the
 * same field as Province, and ZipCode the same as PostalCode. VerifyPostalCode checks the stored
 * code's format for a chosen country type.
 */
using System;

namespace QuaviLor.Email.Core
{
	/// <summary>
	/// Summary description for ContactAddresses.
	/// </summary>

	public enum PostalTypes
	{
		USA,
		Canada,
		Other
	}

	public class ContactAddress
	{
		private string strAddressLine1 = "";
		private string strAddressLine2 = "";
		private string strCity = "";
		private string strProvince = "";
		private string strCountry = "";
		private string strPostal = "";

		public string Address
		{
			get
			{
				return strAddressLine1;
			}

			set
			{
				strAddressLine1 = value;
			}
		}

		public string Address2
		{
			get
			{
				return strAddressLine2;
			}

			set
			{
				strAddressLine2 = value;
			}
		}

		public string City
		{
			get
			{
				return strCity;
			}

			set
			{
				strCity = value;
			}
		}

		public string Province
		{
			get
			{
				return strProvince;
			}

			set
			{
				strProvince = value;
			}
		}

		/// <summary>
		/// Same field as Province, so setting either one changes both.
		/// </summary>
		public string State
		{
			get
			{
				return strProvince;
			}

			set
			{
				strProvince = value;
			}
		}

		public string Country
		{
			get
			{
				return strCountry;
			}

			set
			{
				strCountry = value;
			}
		}

		public string PostalCode
		{
			get
			{
				return strPostal;
			}

			set
			{
				strPostal = value;
			}
		}

		/// <summary>
		/// Same field as PostalCode.
		/// </summary>
		public string ZipCode
		{
			get
			{
				return strPostal;
			}

			set
			{
				strPostal = value;
			}
		}

		public ContactAddress()
		{
			
		}

		/// <summary>
		/// Uppercases the stored code in place even when the check fails, and expects it not to be
		/// null.
		/// </summary>
		public bool VerifyPostalCode(PostalTypes Type)
		{
			strPostal = strPostal.ToUpper();

			if(Type == PostalTypes.USA) // USA
			{
				// Needs exactly five characters that Convert.ToInt32 accepts, so "02134" passes
				// and "2134" fails.
				if(strPostal.Length != 5)
					return false;

				try
				{
					Convert.ToInt32(strPostal);
				}
				catch(Exception e)
				{
					return false;
				}

				return true;
			}
			
			else if(Type == PostalTypes.Canada) // Canada 
			{
				// Only positions 1, 4 and 6 are tested as digits and position 3 as a space; "A1B
				// 2C3" passes.
				if(strPostal.Length != 7)
					return false;

				try
				{
					Convert.ToInt32(strPostal[1].ToString());
				}
				catch(Exception e)
				{
					return false;
				}

				try
				{
					Convert.ToInt32(strPostal[4].ToString());
				}
				catch(Exception e)
				{
					return false;
				}

				
				try
				{
					Convert.ToInt32(strPostal[6].ToString());
				}
				catch(Exception e)
				{
					return false;
				}

				// If it's not a space in the middle...
				if(strPostal[3] !=  ' ')
					return false;

				return true;
								


			}

			
			// Other - We can't check it...
			else
				return true;


		}


	}


}
