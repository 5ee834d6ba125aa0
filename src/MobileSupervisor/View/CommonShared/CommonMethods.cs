/*
 * Shared helpers for the WPF screens. Paging buttons are enabled and either recoloured or hidden
 * from a page size, a current page and a record count. A JSON body is posted to a REST endpoint
 * with Basic authorization, and strings are hashed to uppercase MD5 or lowercase SHA-512 hex. The
 * credential and the endpoint URL are both picked by matching markers inside the
 * DOCKAutomationConnection connection string, so CallAPI and getUrl follow the same environment.
 * The static Container class holds lookup DataTables and form instances that screens share.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;

namespace MobileSupervisor.View.CommonShared
{
	/// <summary>
	/// Class to select some common methods
	/// </summary>
	public class CommonMethods
	{
		public static void SetPagination(int PageSize, int PageIndex, int totalRecords, Button btnNext, Button btnPrev)
		{
			int pageSize, totalpages;
			pageSize = PageSize;
			// Ceiling division: 25 records at 10 per page gives 2 full pages plus a remainder, so
			// 3 pages. A PageSize of zero throws DivideByZeroException here.
			totalpages = (totalRecords % pageSize) == 0 ? (totalRecords / pageSize) : (totalRecords / pageSize) + 1;
			// If the records fit on one page, neither button is enabled. Otherwise page 1 enables
			// only Next and the last page enables only Prev. A PageIndex outside the range falls
			// into the middle branch and enables both.
			if (totalRecords > pageSize)
			{
				if (PageIndex == 1)
				{
					btnNext.IsEnabled = true;
					btnPrev.IsEnabled = false;
				}
				else if (totalpages == PageIndex)
				{
					btnNext.IsEnabled = false;
					btnPrev.IsEnabled = true;
				}
				else
				{
					btnNext.IsEnabled = true;
					btnPrev.IsEnabled = true;
				}
			}
			else
			{
				btnNext.IsEnabled = false;
				btnPrev.IsEnabled = false;
			}
			// Enabled buttons are painted dark gray and disabled ones light gray, so this must run
			// after the IsEnabled decisions above.
			if (btnNext.IsEnabled)
				btnNext.Background = System.Windows.Media.Brushes.DarkGray;
			else
				btnNext.Background = System.Windows.Media.Brushes.LightGray;

			if (btnPrev.IsEnabled)
				btnPrev.Background = System.Windows.Media.Brushes.DarkGray;
			else
				btnPrev.Background = System.Windows.Media.Brushes.LightGray;
		}

		public static void SetPagination(int PageSize, int PageIndex, int totalRecords, Button btnNext, Button btnPrev, TextBox txtlblOn, TextBox txtlblTotalPg)
		{
			int pageSize, totalpages;
			pageSize = PageSize;
			totalpages = (totalRecords % pageSize) == 0 ? (totalRecords / pageSize) : (totalRecords / pageSize) + 1;

			// With zero records totalpages is 0, so the page label shows 0 instead of the index
			// the caller passed.
			if (totalpages == 0)
			{
				PageIndex = 0;
			}

			txtlblOn.Text = PageIndex.ToString();
			txtlblTotalPg.Text = totalpages.ToString();
			if (totalRecords > pageSize)
			{
				if (PageIndex == 1)
				{
					btnNext.IsEnabled = true;
					btnPrev.IsEnabled = false;
				}
				else if (totalpages == PageIndex)
				{
					btnNext.IsEnabled = false;
					btnPrev.IsEnabled = true;
				}
				else
				{
					btnNext.IsEnabled = true;
					btnPrev.IsEnabled = true;
				}
			}
			else
			{
				btnNext.IsEnabled = false;
				btnPrev.IsEnabled = false;
			}
			// This overload hides disabled buttons instead of recolouring them. Hidden keeps their
			// layout space, so the surrounding layout does not shift.
			btnNext.Visibility = btnNext.IsEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
			btnPrev.Visibility = btnPrev.IsEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
		}

		/// <summary>
		/// Sends json as the POST body and returns the whole response body as text. GetResponse
		/// throws WebException for error status codes, so failed calls surface as exceptions, not
		/// as text.
		/// </summary>
		public string CallAPI(string url, string json)
		{
			string responseText = string.Empty;

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "POST";
			request.ContentType = "application/json";
			// The Basic credential is the user:password pair from GetValue, encoded with the
			// system default code page and then Base64.
			request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes(GetValue()));
			// Disposing the writer flushes and closes the request stream before GetResponse sends
			// the request.
			using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream()))
			{
				streamWriter.Write(json);
			}

			using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())
			{
				using (Stream stream = httpResponse.GetResponseStream())
				{
					using (StreamReader sr = new StreamReader(stream))
					{
						responseText = sr.ReadToEnd();
					}
				}
			}
			return responseText;
		}

		private string GetValue()
		{
			// Markers are checked in the order DEVELPDR, CDOCQA, CDOCP1, and the first one found
			// wins. The match is case-sensitive. If the connection string entry is missing, the
			// indexer returns null and this line throws.
			string conn = ConfigurationManager.ConnectionStrings["DOCKAutomationConnection"].ConnectionString;
			if (conn.Contains("DEVELPDR"))
				return "QA_USERNAME:QA_PASSWORD";
			else if (conn.Contains("CDOCQA"))
				return "PREPROD_USERNAME:PREPROD_PASSWORD";
			else if (conn.Contains("CDOCP1"))
				return "PROD_USERNAME:PROD_PASSWORD";
			else
				return "";
		}

		public string getUrl()
		{
			string conn = ConfigurationManager.ConnectionStrings["DOCKAutomationConnection"].ConnectionString;
			// Uses the same marker order as GetValue. When no marker matches, the URL comes from
			// the YardUrl app setting, which is null if that key is absent.
			if (conn.Contains("DEVELPDR"))
				return "https://yard-dev.example/prweb/PRRestService/YardRESTServices/01/YardTask";
			else if (conn.Contains("CDOCQA"))
				return "https://yard-preprod.example/prweb/PRRestService/YardRESTServices/01/YardTask";
			else if (conn.Contains("CDOCP1"))
				return "https://yard.example/prweb/PRRestService/YardRESTServices/01/YardTask";
			else
				return ConfigurationManager.AppSettings["YardUrl"];
		}

		/// <summary>
		/// The text is encoded as ASCII, so non-ASCII characters become '?' before hashing. The
		/// result is 32 uppercase hex digits.
		/// </summary>
		public static string GetMD5(string thisPassword)
		{
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] pwdBytes = System.Text.Encoding.ASCII.GetBytes(thisPassword);
			byte[] hashBytes = md5.ComputeHash(pwdBytes);
			StringBuilder sb = new StringBuilder(hashBytes.Length);
			for (int i = 0; i < hashBytes.Length; i++)
				sb.Append(hashBytes[i].ToString("X2"));
			return sb.ToString();
		}

		/// <summary>
		/// Method to get the hash value of the given string
		/// </summary>
		/// <param name="text">string for which the hash value needs to be found and returned</param>
		/// <returns>hash value of the given string</returns>
		public static string GetSHA512(string text)
		{
			// UnicodeEncoding is UTF-16 little-endian, so the same text hashes differently than
			// its UTF-8 or ASCII bytes would. The result is 128 lowercase hex digits.
			byte[] message = new UnicodeEncoding().GetBytes(text);
			SHA512Managed sHA512Managed = new SHA512Managed();
			string hashString = "";
			foreach (byte x in sHA512Managed.ComputeHash(message))
			{
				hashString += String.Format("{0:x2}", x);
			}
			return hashString;
		}
	}

	// To Store List's, DataTable's and any other Global data so that we needs carries class level, comparing to static variable of a class
	internal static class Container
	{
		/// <summary>
		/// These static properties are shared by every screen in the process and stay null until
		/// some code assigns them.
		/// </summary>
		public static DataTable DtEquipmentCategories { get; set; }
		public static DataTable DtUnitStatusDropForLoad { get; set; }
		public static DataTable DtUnitStatusDropForUnload { get; set; }
		public static DataTable DtLoadTypes { get; set; }
		public static DataTable DtLocationActivitiesDrop { get; set; }
		public static DataTable DtTemplateScopesDrop { get; set; }
		public static DataTable DtTrailerTypesDrop { get; set; }

		public static frmDockView ObjFrmDockView { get; set; }
		public static frmHardCloseLoadTrailer ObjFrmHardCloseLoadTrailer { get; set; }
	}
}
