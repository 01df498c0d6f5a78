using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Xml;
using Xunit;

namespace AlroNor.Tests
{
	/// <summary>
	/// IeDriver's methods on the pages in pages/, through the stand-in browser.
	/// </summary>
	public class IeDriverTests
	{
		static readonly string[] Txt = { ".txt", null };
		readonly StringWriter Log = new StringWriter();
		// Its backlog takes the browser's connection, and nothing ever answers it.
		readonly TcpListener Silent = new TcpListener( IPAddress.Loopback, 0 );

		static string Page( string szName )
		{
			return( new Uri( Path.Combine( AppContext.BaseDirectory, "pages", szName ) ).AbsoluteUri );
		}

		string SilentUrl()
		{
			Silent.Start();
			return( "http://127.0.0.1:" + ( (IPEndPoint)Silent.LocalEndpoint ).Port + "/" );
		}

		IeDriver Open( string szPage )
		{
			XmlTextWriter Writer = new XmlTextWriter( Log );
			Writer.WriteStartElement( "CaptureLog" );
			IeDriver Driver = new IeDriver();
			Driver.InitializeCaptureLog( Writer );
			if( szPage != null ) Assert.True( Driver.NavigateToUrl( Page( szPage ), true ) );
			return( Driver );
		}

		static string[] Found( Action<string[]> Harvest )
		{
			string[] Slots = new string[8];
			Harvest( Slots );
			return( Slots.Where( S => S != null ).ToArray() );
		}

		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		WeakReference OpenAndQuit()
		{
			IeDriver Driver = Open( null );
			Driver.Quit();
			return( new WeakReference( Driver ) );
		}

		[Fact]
		public void BrowserWindowStopsALoadAndQuits()
		{
			IeDriver Driver = Open( "form.html" );
			Driver.MakeVisible( true );
			Assert.NotEqual( Driver.GetIeHandle(), Open( null ).GetIeHandle() );
			Assert.False( Driver.NavigateToUrl( SilentUrl(), false ) );
			Driver.Stop();
			Assert.True( Driver.CheckAndWaitForPageRefresh( 0 ) );
			Assert.Equal( Page( "form.html" ), Driver.GetLocationUrl() );
			Driver.Quit();
			// The finalizer leaves a window that Quit closed alone.
			WeakReference Closed = OpenAndQuit();
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Assert.False( Closed.IsAlive );
		}

		[Fact]
		public void CaptureLogTimesEachMessageAndActivityFileKeepsTheFirst()
		{
			IeDriver Driver = Open( null );
			Driver.WriteCaptureLogMessage( "one", 0 );
			Driver.WriteCaptureLogMessage( "two", 0 );
			XmlDocument Doc = new XmlDocument();
			Doc.LoadXml( Log + "</CaptureLog>" );
			Assert.Equal( 2, Doc.DocumentElement.ChildNodes.Count );
			Assert.Matches( @"^\[\d+:\d\d:\d\d.*\] two$", Doc.SelectSingleNode( "/CaptureLog/IedMessage[2]" ).InnerText );

			string szActivity = "c:\\norrimex\\ecs\\WebEcsActivity.ccs";
			File.Delete( szActivity );
			Driver.WriteActivityFile( "first" );
			Driver.WriteActivityFile( "second" );
			Assert.Equal( "<ActMessage>first</ActMessage>", File.ReadAllText( szActivity ) );
		}

		[Fact]
		public void NavigationMatchesTheUrlAndWalksTheHistory()
		{
			IeDriver Driver = Open( "form.html" );
			Assert.Equal( "Login", Driver.GetLocationName() );
			Assert.False( Driver.NavigateToUrl( Page( "moved.html" ), true ) );
			Assert.Equal( Page( "next.html" ), Driver.GetLocationUrl() );
			Assert.True( Driver.GoBack( true ) );
			Assert.Equal( Page( "form.html" ), Driver.GetLocationUrl() );
			Driver.EditboxSet( "user", "ann" );
			Assert.True( Driver.Refresh( true ) );
			Assert.Equal( "", Driver.EditboxGet( "user" ) );
			Assert.True( Driver.GoForward( true ) );
			Assert.Equal( "Next", Driver.GetLocationName() );
		}

		[Fact]
		public void WaitingEndsWhenReadyAndGivesUpOnASilentServer()
		{
			IeDriver Driver = Open( "form.html" );
			Driver.WaitForPageLoad();
			Assert.True( Driver.WaitForPage() );
			Assert.True( Driver.CheckAndWaitForPageRefresh( 1 ) );
			// A cancel left over from an earlier wait does not end the next one.
			typeof( IeDriver ).GetField( "bWaitTimerCanceled", BindingFlags.NonPublic | BindingFlags.Instance ).SetValue( Driver, true );
			Assert.True( Driver.NavigateToUrl( Page( "next.html" ), true ) );

			Driver.NavigateToUrl( SilentUrl(), false );
			Assert.False( Driver.CheckAndWaitForPageRefresh( 2 ) );
			Assert.False( Driver.WaitForPage() );
			Assert.Contains( "Could not load the web page", Log.ToString() );
		}

		[Fact]
		public void FieldValuesSetAreWhatTheFormSends()
		{
			IeDriver Driver = Open( "form.html" );
			Driver.SetElement( "user", "ann" );
			Assert.Equal( "ann", Driver.EditboxGet( "user" ) );
			Driver.EditboxSet( "pass", "pw1" );
			Driver.EditboxClick( "user" );
			Driver.EditboxClickAndSet( "user", "bob" );
			Driver.SubmitFormThatEditBoxIsIn( "user" );
			Assert.Equal( Page( "next.html" ) + "?user=bob&pass=pw1&keep=on", Driver.GetLocationUrl() );
		}

		[Fact]
		public void ElementsFoundByIdOrValueAreClicked()
		{
			IeDriver Driver = Open( "form.html" );
			Assert.Equal( "Welcome", Driver.GetElementById( "msg" ).innerText );
			Assert.Null( Driver.GetElementById( "missing" ) );
			Driver.ClickElementById( "nextLink" );
			Assert.True( Driver.WaitForPage() );
			Assert.Equal( Page( "next.html" ), Driver.GetLocationUrl() );

			Driver.NavigateToUrl( Page( "links.html" ), true );
			Driver.ClickElementByValue( "A", "Exact link" );
			Assert.True( Driver.WaitForPage() );
			Assert.EndsWith( "?to=exact", Driver.GetLocationUrl() );
		}

		[Fact]
		public void ButtonsSubmitTheirFormWithTheFields()
		{
			IeDriver Driver = Open( "form.html" );
			Driver.EditboxSet( "user", "ann" );
			Assert.True( Driver.ClickButton( "go", true ) );
			Assert.Contains( "?user=ann&", Driver.GetLocationUrl() );

			Driver.NavigateToUrl( Page( "form.html" ), true );
			Driver.EditboxSet( "user", "bob" );
			Assert.True( Driver.ClickButtonWithValue( "INPUT", "Log In", true ) );
			Assert.Contains( "?user=bob&", Driver.GetLocationUrl() );
		}

		[Fact]
		public void LinksReachTheChosenLinksPage()
		{
			IeDriver Driver = Open( "links.html" );
			Assert.False( Driver.ClickLink( "nowhere", true ) );
			Assert.True( Driver.ClickLink( "plain", true ) );
			Assert.EndsWith( "?to=plain", Driver.GetLocationUrl() );
			Driver.NavigateToUrl( Page( "links.html" ), true );
			Assert.True( Driver.ClickExactLink( "Exact link", true ) );
			Assert.EndsWith( "?to=exact", Driver.GetLocationUrl() );
			Driver.NavigateToUrl( Page( "links.html" ), true );
			Assert.True( Driver.ClickIconButtonLink( "Target row", "edit.gif", true ) );
			Assert.EndsWith( "?to=icon", Driver.GetLocationUrl() );
			Driver.NavigateToUrl( Page( "links.html" ), true );
			Assert.True( Driver.ClickLinkWithFilter( "report", "2026", true ) );
			Assert.EndsWith( "?to=r2026", Driver.GetLocationUrl() );
			Driver.NavigateToUrl( Page( "links.html" ), true );
			Assert.True( Driver.ClickLinkWithoutFilter( "report", "2026", true ) );
			Assert.EndsWith( "?to=r2025", Driver.GetLocationUrl() );
		}

		[Fact]
		public void FormsAreSubmittedByNameOrThroughTheirEditBox()
		{
			IeDriver Driver = Open( "form.html" );
			// An edit box outside any form submits nothing.
			Driver.SubmitFormThatEditBoxIsIn( "loose" );
			Assert.Equal( Page( "form.html" ), Driver.GetLocationUrl() );
			Driver.EditboxSet( "user", "ann" );
			Assert.True( Driver.SubmitFormByName( "login", true ) );
			Assert.Equal( Page( "next.html" ) + "?user=ann&pass=&keep=on", Driver.GetLocationUrl() );
		}

		[Fact]
		public void FrameEditBoxValueIsSentByTheFramesForm()
		{
			IeDriver Driver = Open( "frame.html" );
			ArrayList Frames = new ArrayList { "inner" };
			Driver.EditBoxInFrameSet( Frames, "code", "42" );
			Driver.FormInFrameSubmit( Frames, "innerForm" );
			Assert.True( Driver.WaitForPage() );
			Assert.Equal( Page( "next.html" ) + "?code=42", Driver.GetLocationUrl() );
		}

		[Fact]
		public void DropBoxesFallBackToAnotherOptionAndEndWhenNoneFits()
		{
			IeDriver Driver = Open( "form.html" );
			Assert.True( Driver.SetDropBoxSelectedValue( "state", "South", false ) );
			Assert.True( Driver.SetDropBoxSelectedValue( "state", "verm", false ) );
			Assert.False( Driver.SetDropBoxSelectedValue( "state", "Texas", false ) );

			Driver.NavigateToUrl( Page( "form.html" ), true );
			Assert.Equal( "Vermont Medicaid", Driver.SetDropBoxReturnValue( "state", "Verm", false ) );
			Assert.Equal( "Vermont Medicaid", Driver.SetDropBoxWithFilter( "state", "Verm", "Medicaid", false ) );
			Assert.Equal( "Vermont Medicaid", Driver.SetDropBoxWithFilters( "state", "Verm", "mont", "Medicaid", false ) );
			// Not in the box, no option left, or a selected option with no text: each ends with "".
			Assert.Equal( "", Driver.SetDropBoxReturnValue( "state", "Texas", false ) );
			Assert.Equal( "", Driver.SetDropBoxWithFilter( "state", "Texas", "as", false ) );
			Assert.Equal( "", Driver.SetDropBoxWithFilters( "state", "Texas", "ex", "as", false ) );
			Assert.Equal( "", Driver.SetDropBoxWithFilter( "plan", "Gold", "old", false ) );
			Assert.Equal( "", Driver.SetDropBoxWithFilters( "plan", "Gold", "ol", "ld", false ) );
		}

		[Fact]
		public void PageEventsScriptsCommandsAndOpenedUrlsRun()
		{
			IeDriver Driver = Open( "form.html" );
			Driver.FireEventForDropBox( "state", "onchange", true );
			Assert.Equal( "Changed to South", Driver.GetElementById( "msg" ).innerText );
			Driver.ExecuteJavaScript( "document.getElementById( 'msg' ).textContent = 'Script ran'", true );
			Assert.True( Driver.CheckPageForMessage( "Script ran" ) );
			Driver.ExecuteCommand( "SelectAll", true );
			Assert.Equal( Page( "form.html" ), Driver.GetLocationUrl() );
			Driver.OpenUrl( Page( "next.html" ), true );
			Assert.Equal( "Next", Driver.GetLocationName() );
		}

		[Fact]
		public void CheckboxesHoldingTheNameAreToggled()
		{
			IeDriver Driver = Open( "form.html" );
			Driver.CheckToClickCheckbox( "opt", false );
			Driver.CheckToClickCheckbox( "keep", false );
			Driver.SubmitFormThatEditBoxIsIn( "user" );
			Assert.Equal( Page( "next.html" ) + "?user=&pass=&optA=on&optB=on", Driver.GetLocationUrl() );
		}

		[Fact]
		public void PageTextIsSearched()
		{
			IeDriver Driver = Open( "files.html" );
			Assert.True( Driver.CheckPageForError( "total DUE" ) );
			Assert.True( Driver.CheckPageForMessage( "Report Feb" ) );
			Assert.False( Driver.CheckPageForMessage( "Invalid user" ) );
			Assert.Equal( "42.00", Driver.GetBoldTextContentsInParagraph( "Total" ) );
			Assert.Equal( "", Driver.GetBoldTextContentsInParagraph( "Missing" ) );
		}

		[Fact]
		public void PageIsSavedAsTextAndAsMarkup()
		{
			IeDriver Driver = Open( "form.html" );
			string szText = Path.GetTempFileName(), szHtml = Path.GetTempFileName();
			Driver.CreateTextFileFromDocument( szText );
			Driver.CreateHtmlFileFromDocument( szHtml );
			Assert.StartsWith( "\nWelcome\n", File.ReadAllText( szText ) );
			Assert.StartsWith( "\n<p id=\"msg\">Welcome</p>", File.ReadAllText( szHtml ) );
		}

		[Fact]
		public void FileNamesAndLinksAreHarvestedByType()
		{
			IeDriver Driver = Open( "files.html" );
			string[] Links = new string[8];
			string[] JanFeb = { "Report Jan.txt", "Report Feb.txt" };
			Assert.Equal( new[] { "<a href=\"files/data.csv\">data.csv</a>" }, Found( N => Driver.GetFileNames( N, new[] { ".csv" } ) ) );
			Assert.Equal( new[] { "Report Jan.txt", "Report Feb.txt", "Report Mar.txt" }, Found( N => Driver.GetExactFileNames( N, Txt ) ) );
			Assert.Equal( new[] { "Summary A.log", "Summary B.log" }, Found( N => Driver.GetFileNamesAndLinks( N, Links, new[] { ".log" } ) ) );
			Assert.Equal( "<a href=\"t/b.log\">Summary B.log</a>", Links[1] );
			Assert.Equal( new[] { "Report Mar.txt" }, Found( N => Driver.GetFileNamesAndLinksWithFilter( N, Links, Txt, "archive" ) ) );
			Assert.Equal( "<a href=\"archive/mar.txt\">Report Mar.txt</a>", Links[0] );
			Assert.Equal( JanFeb, Found( N => Driver.GetFileNamesAndLinksWithoutFilter( N, Links, Txt, "archive" ) ) );
			Assert.Equal( "<a href=\"files/feb.txt\">Report Feb.txt</a>", Links[1] );
			Assert.Equal( new[] { "<a href=\"files/jan.txt\">Report Jan.txt</a>", Links[1] }, Found( N => Driver.GetExclusiveFileNames( N, Txt, "archive" ) ) );
			Assert.Equal( JanFeb, Found( N => Driver.GetExactExclusiveFileNames( N, Txt, "archive" ) ) );
			Assert.Equal( JanFeb, Found( N => Driver.GetFilteredFileNamesByAnchor( N, Txt, "archive" ) ) );
			Assert.Equal( new[] { "notes.pdf" }, Found( N => Driver.GetFilteredFileNamesByBoldText( N, new[] { ".pdf" }, "draft" ) ) );
		}

		[Fact]
		public void FileNamesAreHarvestedByRange()
		{
			IeDriver Driver = Open( "files.html" );
			string[] Links = new string[8];
			Assert.Equal( new[] { "Report Jan.txt", "Report Feb.txt" }, Found( N => Driver.GetFileNamesByAnchorAndRange( N, Txt, new[] { "jan", "FEB" } ) ) );
			Assert.Equal( new[] { "Report Jan.txt" }, Found( N => Driver.GetFileNamesAndLinksWithoutFilterByRange( N, Links, Txt, new[] { "Jan", "Mar" }, "archive" ) ) );
			Assert.Equal( "<a href=\"files/jan.txt\">Report Jan.txt</a>", Links[0] );
			Assert.Equal( new[] { "Summary A.log" }, Found( N => Driver.GetFileNamesByTableAndRange( N, new[] { ".log" }, new[] { "2026" } ) ) );
		}
	}
}
