// A caller's script for the sample site in site/: it logs in with the name and password given on
// the command line and lists the site's downloads of one type.
using System;
using System.IO;
using System.Xml;

namespace AlroNor.Example
{
	class Program
	{
		static void Main( string[] args )
		{
			if( args.Length != 2 )
			{
				Console.WriteLine( "usage: dotnet run --project example -- NAME PASSWORD" );
				return;
			}

			WebScript Script = new WebScript();
			Script.Url = new Uri( Path.Combine( AppContext.BaseDirectory, "site", "login.html" ) ).AbsoluteUri;
			Script.NameEditbox = "username";
			Script.PasswordEditBox = "password";
			Script.LoginButton = "login";
			Script.DownloadType = ".csv";
			Script.InvalidUsername = "Invalid user name";

			string szLogFile = Path.Combine( Path.GetTempPath(), "AlroNorCaptureLog.xml" );
			XmlTextWriter CaptureWriter = new XmlTextWriter( szLogFile, null );
			CaptureWriter.WriteStartElement( "CaptureLog" );
			Console.WriteLine( "Capture log: " + szLogFile );

			IeDriver Driver = new IeDriver();
			Driver.InitializeCaptureLog( CaptureWriter );
			Driver.NavigateToUrl( Script.Url, true );
			Driver.EditboxSet( Script.NameEditbox, args[0] );
			Driver.EditboxSet( Script.PasswordEditBox, args[1] );
			Driver.ClickButton( Script.LoginButton, true );
			Console.WriteLine( "Page reached: " + Driver.GetLocationName() + " (" + Driver.GetLocationUrl() + ")" );
			Console.WriteLine( "Error text found: " + Driver.CheckPageForError( Script.InvalidUsername ) );

			string[] FileNames = new string[10], FileLinks = new string[10];
			Driver.GetFileNamesAndLinks( FileNames, FileLinks, new string[] { Script.DownloadType } );
			for( int i = 0; FileNames[i] != null; i++ )
			{
				Console.WriteLine( FileNames[i] + "  " + FileLinks[i] );
			}

			Driver.Quit();
			CaptureWriter.Close();
		}
	}
}
