using System;
using System.IO;
using System.Xml;

namespace AlroNor
{
	public class IeDriver
	{
		const string IED_LOG_MESSAGE = "IedMessage";
		const string IED_ACTIVITY_FILE = "c:\\norrimex\\ecs\\WebEcsActivity.ccs";
		const string IED_ACTIVITY_MESSAGE = "ActMessage";

		/// <summary>
		/// Bit flags for the Navigate2 Flags argument. They can be combined with OR, for example
		/// navNoReadFromCache | navNoWriteToCache = 0xC.
		/// </summary>
		public enum BrowserNavConstants
		{
			navOpenInNewWindow	    = 0x1,
			navNoHistory		    = 0x2,
			navNoReadFromCache	    = 0x4,
			navNoWriteToCache	    = 0x8,
			navAllowAutosearch	    = 0x10,
			navBrowserBar		    = 0x20,
			navHyperlink		    = 0x40,
			navEnforceRestricted    = 0x80,
			navNewWindowsManaged    = 0x0100,
			navUntrustedForDownload = 0x0200,
			navTrustedForActiveX    = 0x0400,
			navOpenInNewTab		    = 0x0800,
			navOpenBackgroundTab    = 0x1000,
			navKeepWordWheelText    = 0x2000
		}
		
		SHDocVw.InternetExplorer ieMain = null;
		public System.Xml.XmlTextWriter IedXmlCaptureWriter = null;
		bool bWaitTimerCanceled = false;

		public IeDriver()
		{
			// The browser object is created here and released by Quit, or by the finalizer if Quit
			// was not called, so one driver instance owns exactly one Internet Explorer window for
			// its lifetime.
			ieMain = new SHDocVw.InternetExplorerClass();
		}

		/// <summary>
		/// The finalizer runs on the finalizer thread and closes the browser window if Quit was not
		/// called earlier.
		/// </summary>
		~IeDriver()
		{
			ieMain.Quit();
		}

		public void InitializeCaptureLog( System.Xml.XmlTextWriter XmlCaptureWriter )
		{
			IedXmlCaptureWriter = XmlCaptureWriter;
		}

		/// <summary>
		/// InitializeCaptureLog must be called first; every public method logs through
		/// IedXmlCaptureWriter. Flush runs after each element so the log on disk is current even if
		/// the process dies mid-run. The writer is locked while it writes, since the wait timers log
		/// from their own threads. iMode does not affect the output.
		/// </summary>
		public void WriteCaptureLogMessage( string szLogMessage, int iMode )
		{
			// The timestamp is the local long time only, with no date. Example: "[2:05:07 PM] URL
			// Match".
			string szTimeStamp = "[" + DateTime.Now.ToLongTimeString() + "] ";
			lock( IedXmlCaptureWriter )
			{
				IedXmlCaptureWriter.WriteElementString( IED_LOG_MESSAGE, szTimeStamp + szLogMessage );
				IedXmlCaptureWriter.Flush();
			}
		}

		/// <summary>
		/// The marker file is written only when it does not already exist. The first message after
		/// the file is removed stays in place and later messages are dropped until the file is
		/// deleted again.
		/// </summary>
		public void WriteActivityFile( string szMessage )
		{
			if( System.IO.File.Exists( IED_ACTIVITY_FILE ) == false )
			{
				XmlTextWriter xmlWriter = new XmlTextWriter( IED_ACTIVITY_FILE, null );
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.WriteElementString( IED_ACTIVITY_MESSAGE, szMessage );
				xmlWriter.Close();
			}
		}

		public int GetIeHandle()
		{
			return( ieMain.HWND );
		}

		public void Quit()
		{
			ieMain.Quit();
			GC.SuppressFinalize( this );
		}
		
		public void Stop()
		{
			ieMain.Stop();
		}
		
		public bool Refresh( bool bWait )
		{
			bool bSuccess = true;
			ieMain.Refresh();

			if( bWait == true )
			{
				bSuccess = WaitForPage();
			}

			return( bSuccess );
		}

		public bool GoBack( bool bWait )
		{
			bool bSuccess = true;
			ieMain.GoBack();

			if( bWait == true )
			{
				bSuccess = WaitForPage();
			}

			return(bSuccess);
		}

		public bool GoForward( bool bWait )
		{
			bool bSuccess = true;
			ieMain.GoForward();

			if( bWait == true )
			{
				bSuccess = WaitForPage();
			}

			return(bSuccess);
		}

		public string GetLocationUrl()
		{
			return( ieMain.LocationURL );
		}

		public string GetLocationName()
		{
			return( ieMain.LocationName );
		}

		public void MakeVisible( bool Visible )
		{
			ieMain.Visible = Visible;
		}

		public bool NavigateToUrl( string sUrl, bool bWait )
		{
			WriteCaptureLogMessage( "IE Driver method NavigateToUrl() accessed", 0 );
			bool bSuccess = true;
			string szLocationUrl = "";
			string szLocationName = "";
			// Missing.Value fills the optional target frame, post data and headers arguments of
			// Navigate2.
			object Empty = System.Reflection.Missing.Value;
			object URL = sUrl;
			// The default enum value is 0, so no navigation flags are passed.
			object Flags = default( BrowserNavConstants );
			
			WriteCaptureLogMessage( "Attempting to access URL '" + sUrl + "'", 0 );

			ieMain.Navigate2( ref URL, ref Flags, ref Empty, ref Empty, ref Empty );

			if( bWait == true )
			{
				bSuccess = WaitForPage();
			}

			szLocationUrl = GetLocationUrl();
			szLocationName = GetLocationName();

			WriteCaptureLogMessage( "Current location URL is '" + szLocationUrl + "'", 0 );
			WriteCaptureLogMessage( "Current location name is '" + szLocationName + "'", 0 );

			if( bSuccess == true )
			{
				if( sUrl.Equals( szLocationUrl ) == true )
				{
					WriteCaptureLogMessage( "URL Match", 0 );
				}
				else
				{
					WriteCaptureLogMessage( "Could not retrieve proper URL", 0 );

					bSuccess = false;
				}
			}
			else
			{
				WriteCaptureLogMessage( "WaitForPage() timed out for NavigateToUrl()", 0 );
			}
			
			WriteCaptureLogMessage( "IE Driver method NavigateToUrl() complete", 0 );
			return( bSuccess );
		}

		/// <summary>
		/// Same ready test as WaitForPage but with no cancel timer, so this waits without limit if
		/// the page never completes.
		/// </summary>
		public void WaitForPageLoad()
		{
			WriteCaptureLogMessage( "IE Driver method WaitForPageLoad() accessed", 0 );
			System.Timers.Timer tTimerThatWaits = new System.Timers.Timer();

			// Wait time of 5 seconds
			tTimerThatWaits.Elapsed += new System.Timers.ElapsedEventHandler(OnWaitTimer);
			tTimerThatWaits.Interval = 5000;	
			tTimerThatWaits.Start();

			do
			{
				// WaitingForPage
			} while( ( ieMain.ReadyState != SHDocVw.tagREADYSTATE.READYSTATE_COMPLETE ) || ( ieMain.Busy ) );

			tTimerThatWaits.Stop();
			WriteCaptureLogMessage( "IE Driver method WaitForPageLoad() complete", 0 );
		}

		/// <summary>
		/// Polls the browser in a tight loop until ReadyState is complete and Busy is false. Two
		/// timers run meanwhile: a repeating 5-second timer that writes progress to the log and
		/// activity file, and a one-shot 60-second timer that sets bWaitTimerCanceled. Returns
		/// false on cancel and true once the page is ready.
		/// </summary>
		public bool WaitForPage()
		{
			WriteCaptureLogMessage( "IE Driver method WaitForPage() accessed", 0 );
			bWaitTimerCanceled = false;

			System.Timers.Timer tTimerThatWaits = new System.Timers.Timer();
			System.Timers.Timer tTimerThatCancels = new System.Timers.Timer();

			// Wait timer
			tTimerThatWaits.Elapsed += new System.Timers.ElapsedEventHandler(OnWaitTimer);
			tTimerThatWaits.Interval = 5000; // 5 seconds
			tTimerThatWaits.Start();

			// Cancel timer
			tTimerThatCancels.Elapsed += new System.Timers.ElapsedEventHandler(OnCancelTimer);
			tTimerThatCancels.Interval = 60000; // one minute
			// AutoReset is false so the cancel fires only once, 60 seconds after the start. The
			// 5-second wait timer keeps its default AutoReset and repeats: about 12 progress
			// entries before a cancel.
			tTimerThatCancels.AutoReset = false;
			tTimerThatCancels.Start();

			// This loop spins without sleeping, so it holds a CPU core for as long as the page is
			// loading. The only way out other than page completion is the cancel flag, which is
			// set from the timer thread.
			while( ( ieMain.ReadyState != SHDocVw.tagREADYSTATE.READYSTATE_COMPLETE ) || ( ieMain.Busy ) )
			{
				if( bWaitTimerCanceled == true )
				{
					tTimerThatWaits.Stop();
					tTimerThatCancels.Stop();
					// The flag is reset before returning so the next wait starts uncanceled.
					bWaitTimerCanceled = false;
					WriteCaptureLogMessage( "IE Driver method WaitForPage() canceled", 0 );
					return(false);
				}
			}

			tTimerThatWaits.Stop();
			tTimerThatCancels.Stop();

			WriteCaptureLogMessage( "IE Driver method WaitForPage() complete", 0 );
			return(true);
		}

		/// <summary>
		/// Runs on a thread-pool thread; WriteCaptureLogMessage locks the writer against the other
		/// threads that log.
		/// </summary>
		private void OnWaitTimer( object source, System.Timers.ElapsedEventArgs e )
		{
			WriteCaptureLogMessage( "Waiting for page to load/refresh ...", 0 );
			WriteActivityFile( "Web page loading" );
		}

		/// <summary>
		/// Only sets a flag. The waiting loop in WaitForPage does the stopping and returns false.
		/// </summary>
		private void OnCancelTimer( object source, System.Timers.ElapsedEventArgs e )
		{
			WriteCaptureLogMessage( "Could not load the web page", 0 );
			WriteActivityFile( "Web page not loading, aborting wait operation" );
			// Cancel wait timer
			bWaitTimerCanceled = true;
		}

		/// <summary>
		/// Polls once per second, up to iWaitTimeInSeconds times. With 0 or a negative value the
		/// loop is skipped and only the final check decides. Example: a value of 5 waits at most
		/// about 5 seconds before giving the timeout result.
		/// </summary>
		public bool CheckAndWaitForPageRefresh( int iWaitTimeInSeconds )
		{
			WriteCaptureLogMessage( "IE Driver method CheckAndWaitForPageRefresh() accessed", 0 );

			for( int i = 0; i < iWaitTimeInSeconds; i++ )
			{
				if( ( ieMain.ReadyState == SHDocVw.tagREADYSTATE.READYSTATE_COMPLETE ) && !( ieMain.Busy ) )
				{
					WriteCaptureLogMessage( "Refreshed, IE is ready", 0 );
					WriteCaptureLogMessage( "IE Driver method CheckAndWaitForPageRefresh() complete", 0 );
					return( true );
				}

				// Wait for 1 second
				System.Threading.Thread.Sleep(1000);
			}

			// Re-checks after the last sleep, so a page that becomes ready during the final second
			// still counts as ready.
			if( ( ieMain.ReadyState != SHDocVw.tagREADYSTATE.READYSTATE_COMPLETE ) || ( ieMain.Busy ) )
			{
				WriteCaptureLogMessage( "Time out waiting for refresh (wait time: " + iWaitTimeInSeconds + " seconds)", 0 );
				WriteCaptureLogMessage( "IE Driver method CheckAndWaitForPageRefresh() complete", 0 );
				return(false);
			}
			else
			{
				WriteCaptureLogMessage( "Stationary, IE is ready", 0 );
				WriteCaptureLogMessage( "IE Driver method CheckAndWaitForPageRefresh() complete", 0 );
				return(true);
			}
		}

		/// <summary>
		/// Looks up by name or id through document.all and takes the first match at index 0. The
		/// cast throws if that element is not an input element.
		/// </summary>
		private mshtml.HTMLInputElement GetElement( string ElementName )
		{
			WriteCaptureLogMessage( "IE Driver method GetElement() accessed", 0 );

			mshtml.HTMLDocument document = (mshtml.HTMLDocument) ieMain.Document;
			WriteCaptureLogMessage( "IE Driver method GetElement() complete", 0 );
			return( (mshtml.HTMLInputElement)document.all.item( ElementName, 0 ) );
		}

		public void SetElement( string ElementName, string Value )
		{
			WriteCaptureLogMessage( "IE Driver method SetElement() accessed", 0 );

			mshtml.HTMLDocument document = (mshtml.HTMLDocument) ieMain.Document;
			mshtml.HTMLInputElement webElem = (mshtml.HTMLInputElement)document.all.item( ElementName, 0 );
			webElem.value = Value;

			WriteCaptureLogMessage( "IE Driver method SetElement() complete", 0 );
		}

		/// <summary>
		/// Retries the lookup up to 10 more times, one second apart, so it waits up to about 10
		/// seconds for late-rendered elements. Returns null if the element still does not exist,
		/// and callers such as ClickElementById then fail on the null.
		/// </summary>
		public mshtml.IHTMLElement GetElementById( string ElementId )
		{
			WriteCaptureLogMessage( "IE Driver method GetElementById() accessed", 0 );

			mshtml.HTMLDocument document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElement ElementX = document.getElementById(ElementId);

			int iCount = 0;

			while( ElementX == null )
			{
				if( iCount == 10 ) break;

				// Wait for 1 second
				System.Threading.Thread.Sleep(1000);

				ElementX = document.getElementById(ElementId);
				iCount++;
			}

			WriteCaptureLogMessage( "IE Driver method GetElementById() complete", 0 );
			return( ElementX );
		}
		
		public void ClickElementById( string ElementId )
		{	
			WriteCaptureLogMessage( "IE Driver method ClickElementById() accessed", 0 );

			mshtml.IHTMLElement webElem = GetElementById( ElementId );
			webElem.click();

			WriteCaptureLogMessage( "IE Driver method ClickElementById() complete", 0 );	
		}

		/// <summary>
		/// Compares outerText exactly and case-sensitively, and returns the first element of the
		/// tag in document order that matches.
		/// </summary>
		private mshtml.IHTMLElement GetElementByValueOnce( string TagName, string ElementValue )
		{
			WriteCaptureLogMessage( "IE Driver method GetElementByValueOnce() accessed", 0 );

			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;

			mshtml.IHTMLElementCollection Elems = Document.getElementsByTagName(TagName);
			foreach ( mshtml.IHTMLElement ElemX in Elems )
			{
				if( ElemX.outerText == ElementValue )
				{
					WriteCaptureLogMessage( "IE Driver method GetElementByValueOnce() complete", 0 );
					return( ElemX );
				}
			}

			WriteCaptureLogMessage( "IE Driver method GetElementByValueOnce() complete", 0 );
			return( null );
		}
		
		/// <summary>
		/// Same retry pattern as GetElementById: the first try plus up to 10 retries a second
		/// apart, then null.
		/// </summary>
		protected mshtml.IHTMLElement GetElementByValue( string TagName, string ElementValue )
		{	
			WriteCaptureLogMessage( "IE Driver method GetElementByValue() accessed", 0 );

			int iCounter=0;

			mshtml.IHTMLElement ElemX = GetElementByValueOnce( TagName, ElementValue );
			while( ElemX == null )
			{
				if( iCounter == 10 ) break;

				// Wait for 1 second
				System.Threading.Thread.Sleep(1000);

				ElemX = GetElementByValueOnce( TagName, ElementValue );
				iCounter++;
			}

			WriteCaptureLogMessage( "IE Driver method GetElementByValue() complete", 0 );
			return( ElemX );	
		}

		private mshtml.HTMLInputElement GetInputElementByValueOnce( string TagName, string ElementValue )
		{
			WriteCaptureLogMessage( "IE Driver method GetElementByValueOnce() accessed", 0 );

			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.getElementsByTagName(TagName);
			
			// The foreach casts every element of the tag to HTMLInputElement, so TagName must name
			// input-type elements or the cast throws.
			foreach ( mshtml.HTMLInputElement ElemX in Elems )
			{
				if( ElemX.outerText == ElementValue )
				{
					WriteCaptureLogMessage( "IE Driver method GetElementByValueOnce() complete", 0 );
					return( ElemX );
				}
			}

			WriteCaptureLogMessage( "IE Driver method GetElementByValueOnce() complete", 0 );
			return( null );
		}
		
		protected mshtml.HTMLInputElement GetInputElementByValue( string TagName, string ElementValue )
		{	
			WriteCaptureLogMessage( "IE Driver method GetElementByValue() accessed", 0 );

			int iCounter=0;

			mshtml.HTMLInputElement ElemX = GetInputElementByValueOnce( TagName, ElementValue );
			while( ElemX == null )
			{
				if( iCounter == 10 ) break;

				// Wait for 1 second
				System.Threading.Thread.Sleep(1000);

				ElemX = GetInputElementByValueOnce( TagName, ElementValue );
				iCounter++;
			}

			WriteCaptureLogMessage( "IE Driver method GetElementByValue() complete", 0 );
			return( ElemX );	
		}

		public void ClickElementByValue( string TagName, string ElementValue )
		{	
			WriteCaptureLogMessage( "IE Driver method ClickElementByValue() accessed", 0 );

			mshtml.IHTMLElement ElemX = GetElementByValue( TagName, ElementValue );
			ElemX.click();

			WriteCaptureLogMessage( "IE Driver method ClickElementByValue() complete", 0 );	
		}

		public string EditboxGet( string EditboxName )
		{
			WriteCaptureLogMessage( "IE Driver method EditboxGet() accessed", 0 );

			mshtml.HTMLInputElement webElem = GetElement( EditboxName );
			WriteCaptureLogMessage( "Retrieved value '" + webElem.value + "' from edit box '" + EditboxName + "'", 0 );

			WriteCaptureLogMessage( "IE Driver method EditboxGet() complete", 0 );
			return( webElem.value );
		}

		public void EditboxSet( string EditboxName, string Value )
		{
			WriteCaptureLogMessage( "IE Driver method EditboxSet() accessed", 0 );

			mshtml.HTMLInputElement webElem = GetElement( EditboxName );
			webElem.focus();
			WriteCaptureLogMessage( "Setting value '" + Value + "' on edit box '" + EditboxName + "'", 0 );
			webElem.value = Value;

			WriteCaptureLogMessage( "IE Driver method EditboxSet() complete", 0 );
		}

		public void EditboxClick( string EditboxName )
		{
			WriteCaptureLogMessage( "IE Driver method EditboxClick() accessed", 0 );

			mshtml.HTMLInputElement webElem = GetElement( EditboxName );
			webElem.click();

			WriteCaptureLogMessage( "IE Driver method EditboxClick() complete", 0 );
		}

		public void EditboxClickAndSet( string EditboxName, string Value )
		{
			WriteCaptureLogMessage( "IE Driver method EditboxClickAndSet() accessed", 0 );

			mshtml.HTMLInputElement webElem = GetElement( EditboxName );
			webElem.click();
			webElem.value = Value;

			WriteCaptureLogMessage( "IE Driver method EditboxClickAndSet() complete", 0 );
		}

		/// <summary>
		/// After clicking, a load failure is handled once. If the URL changed, the browser is
		/// stopped and refreshed. If it did not change, the button is clicked again. Either retry
		/// that fails again returns false. A successful wait is followed by a fixed 2-second pause.
		/// </summary>
		public bool ClickButton( string sButtonName, bool bWait )
		{
			WriteCaptureLogMessage( "IE Driver method ButtonClick() accessed", 0 );

			string szOriginalLocationUrl, szCurrentLocationUrl;

			mshtml.HTMLInputElement webElem = GetElement( sButtonName );

			szOriginalLocationUrl = GetLocationUrl();
			szCurrentLocationUrl = szOriginalLocationUrl;

			WriteCaptureLogMessage( "Original URL is " + szOriginalLocationUrl + "", 0 );
			WriteCaptureLogMessage( "Clicking setting active button '" + sButtonName + "'", 0 );
			// setActive and clearAttributes run before the click. clearAttributes removes the
			// element's attributes other than id and name.
			webElem.setActive();
			WriteCaptureLogMessage( "Clearing attributes for button '" + sButtonName + "'", 0 );
			webElem.clearAttributes();
			WriteCaptureLogMessage( "Clicking on button '" + sButtonName + "'", 0 );
			webElem.click();

			if( bWait )
			{	
				if( WaitForPage() == false )
				{
					WriteCaptureLogMessage( "WaitForPage() timed out for ClickButton()", 0 );

					szCurrentLocationUrl = GetLocationUrl();

					WriteCaptureLogMessage( "Current URL is " + szCurrentLocationUrl + "", 0 );
			
					if( szCurrentLocationUrl.Equals( szOriginalLocationUrl ) == false )
					{
						WriteCaptureLogMessage( "Attempting to refresh page", 0 );

						// Attempt to refresh the page
						Stop();
						if( Refresh( true ) == true )
						{
							WriteCaptureLogMessage( "Refresh successful", 0 );
						}
						else
						{
							WriteCaptureLogMessage( "Page cannot currently load", 0 );
							return(false);
						}
					}
					else
					{
						WriteCaptureLogMessage( "Attempting to re-click button", 0 );

						// Attempt to re-click the button
						webElem.click();

						if( WaitForPage() == true )
						{
							WriteCaptureLogMessage( "Page loaded successfully", 0 );
						}
						else
						{
							WriteCaptureLogMessage( "Page cannot currently load", 0 );
							return(false);
						}
					}
				}

				// The 2-second pause also follows a recovered load, so it always runs when bWait
				// is true and this point is reached.
				System.Threading.Thread.Sleep(2000);
			}

			WriteCaptureLogMessage( "IE Driver method ClickButton() complete", 0 );
			return(true);
		}

		/// <summary>
		/// Same click-and-recover logic as ClickButton, but the element is found by its exact
		/// outerText through GetInputElementByValue, which can return null after about 10 seconds.
		/// </summary>
		public bool ClickButtonWithValue( string ButtonName, string ButtonValue, bool bWait )
		{
			WriteCaptureLogMessage( "IE Driver method ButtonClick() accessed", 0 );

			string szOriginalLocationUrl, szCurrentLocationUrl;

			mshtml.HTMLInputElement webElem = GetInputElementByValue( ButtonName, ButtonValue );

			szOriginalLocationUrl = GetLocationUrl();
			szCurrentLocationUrl = szOriginalLocationUrl;

			WriteCaptureLogMessage( "Original URL is " + szOriginalLocationUrl + "", 0 );
			WriteCaptureLogMessage( "Clicking setting active button '" + ButtonName + "'", 0 );
			webElem.setActive();
			WriteCaptureLogMessage( "Clearing attributes for button '" + ButtonName + "'", 0 );
			webElem.clearAttributes();
			WriteCaptureLogMessage( "Clicking on button '" + ButtonName + "'", 0 );
			webElem.click();

			if( bWait )
			{	
				if( WaitForPage() == false )
				{
					WriteCaptureLogMessage( "WaitForPage() timed out for ClickButtonWithValue()", 0 );

					szCurrentLocationUrl = GetLocationUrl();

					WriteCaptureLogMessage( "Current URL is " + szCurrentLocationUrl + "", 0 );

					if( szCurrentLocationUrl.Equals( szOriginalLocationUrl ) == false )
					{
						WriteCaptureLogMessage( "Attempting to refresh page", 0 );

						// Attempt to refresh the page
						Stop();
						if( Refresh( true ) == true )
						{
							WriteCaptureLogMessage( "Refresh successful", 0 );
						}
						else
						{
							WriteCaptureLogMessage( "Page cannot currently load", 0 );
							return(false);
						}
					}
					else
					{
						WriteCaptureLogMessage( "Attempting to re-click button", 0 );

						// Attempt to re-click the button
						webElem.click();

						if( WaitForPage() == true )
						{
							WriteCaptureLogMessage( "Page loaded successfully", 0 );
						}
						else
						{
							WriteCaptureLogMessage( "Page cannot currently load", 0 );
							return(false);
						}
					}
				}
				
				System.Threading.Thread.Sleep(2000);
			}

			WriteCaptureLogMessage( "IE Driver method ClickButtonWithValue() complete", 0 );
			return(true);
		}

		/// <summary>
		/// Clicks the first anchor whose outerHTML contains sLinkName, ignoring case. Because the
		/// match is against the whole tag, it can hit on the href or other attributes as well as on
		/// the visible text. Returns false if no anchor matches.
		/// </summary>
		public bool ClickLink( string sLinkName, bool bWait )
		{
			WriteCaptureLogMessage( "IE Driver method ClickLink() accessed", 0 );

			string szOriginalLocationUrl, szCurrentLocationUrl;
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;

			szOriginalLocationUrl = GetLocationUrl();
			szCurrentLocationUrl = szOriginalLocationUrl;
			
			WriteCaptureLogMessage( "Original URL is " + szOriginalLocationUrl + "", 0 );
			WriteCaptureLogMessage( "Searching for link '" + sLinkName + "'", 0 );
			
			foreach ( mshtml.IHTMLElement ElemX in Elems )
			{
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					string szElementHTML = ElemX.outerHTML;
					if( szElementHTML.ToUpper().IndexOf( sLinkName.ToUpper() ) >= 0 )
					{
						WriteCaptureLogMessage( "Link found, clicking link '" + sLinkName + "'", 0 );
						// A fixed 3-second pause is made before every link click.
						System.Threading.Thread.Sleep(3000);
						ElemX.click();

						if( bWait )
						{
							if( WaitForPage() == false )
							{
								WriteCaptureLogMessage( "WaitForPage() timed out for ClickLink()", 0 );

								szCurrentLocationUrl = GetLocationUrl();

								WriteCaptureLogMessage( "Current URL is " + szCurrentLocationUrl + "", 0 );
			
								if( szCurrentLocationUrl.Equals( szOriginalLocationUrl ) == false )
								{
									WriteCaptureLogMessage( "Attempting to refresh page", 0 );

									// Attempt to refresh the page
									Stop();
									if( Refresh( true ) == true )
									{
										WriteCaptureLogMessage( "Refresh successful", 0 );
									}
									else
									{
										WriteCaptureLogMessage( "Page cannot currently load", 0 );
										return(false);
									}
								}
								else
								{
									WriteCaptureLogMessage( "Attempting to re-click link", 0 );

									// Attempt to re-click the link
									ElemX.click();

									if( WaitForPage() == true )
									{
										WriteCaptureLogMessage( "Page loaded successfully", 0 );
									}
									else
									{
										WriteCaptureLogMessage( "Page cannot currently load", 0 );
										return(false);
									}
								}
							}
							System.Threading.Thread.Sleep(2000);
						}

						WriteCaptureLogMessage( "IE Driver method ClickLink() complete", 0 );
						return(true);
					}
				}
			}

			WriteCaptureLogMessage( "Link '" + sLinkName + "' not found", 0 );
			WriteCaptureLogMessage( "IE Driver method ClickLink() complete", 0 );
			return(false);
		}

		/// <summary>
		/// Matches the anchor's innerHTML exactly and case-sensitively, so any markup or whitespace
		/// inside the link prevents a match. The WaitForPage result is ignored.
		/// </summary>
		public bool ClickExactLink( string LinkName, bool Wait )
		{
			WriteCaptureLogMessage( "IE Driver method ClickExactLink() accessed", 0 );
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			foreach ( mshtml.IHTMLElement ElemX in Elems )
			{
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					string szElementHTML = ElemX.innerHTML;
					if( szElementHTML.Equals( LinkName ) )
					{
						System.Threading.Thread.Sleep(3000);
						ElemX.click();

						if( Wait )
						{	WaitForPage();
							System.Threading.Thread.Sleep(2000);
						}

						WriteCaptureLogMessage( "Exact link '" + LinkName + "' has been found and clicked", 0 );
						WriteCaptureLogMessage( "IE Driver method ClickExactLink() complete", 0 );
						return(true);
					}
				}
			}

			WriteCaptureLogMessage( "Exact link '" + LinkName + "' could not be found", 0 );
			WriteCaptureLogMessage( "IE Driver method ClickExactLink() complete", 0 );
			return(false);
		}

		/// <summary>
		/// Found latches on the first anchor whose innerHTML equals TargetName. From then on, that
		/// anchor or any later anchor whose outerHTML contains ButtonName after position 0 is
		/// clicked. Anchors before the target are never clicked.
		/// </summary>
		public bool ClickIconButtonLink( string TargetName,  string ButtonName, bool Wait )
		{
			WriteCaptureLogMessage( "IE Driver method ClickIconButtonLink() accessed", 0 );
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			bool Found=false;
			while ( myEnumerator.MoveNext() )
			{
				mshtml.IHTMLElement ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					string szElementHTML = ElemX.innerHTML;
					if( szElementHTML.Equals( TargetName ) )
					{	
						Found=true;
					}
					szElementHTML = ElemX.outerHTML;
					if( Found && szElementHTML.ToUpper().IndexOf( ButtonName.ToUpper() ) > 0  )
					{
						WriteCaptureLogMessage( "Clicking button icon link name '" + ElemX.outerHTML + "'", 0 );
						ElemX.click();

						if( Wait )
						{	WaitForPage();
							System.Threading.Thread.Sleep(2000);
						}
						WriteCaptureLogMessage( "IE Driver method ClickIconButtonLink() complete", 0 );
						return(true);
					}

				}
			}

			WriteCaptureLogMessage( "Icon Button Link not found", 0 );
			WriteCaptureLogMessage( "IE Driver method ClickIconButtonLink() complete", 0 );
			return(false);
		}

		/// <summary>
		/// Both sLinkName and sFilter must appear in the same anchor's outerHTML, ignoring case.
		/// The first such anchor in document order is clicked.
		/// </summary>
		public bool ClickLinkWithFilter( string sLinkName, string sFilter, bool bWait )
		{
			WriteCaptureLogMessage( "IE Driver method ClickLinkWithFilter() accessed", 0 );

			string szOriginalLocationUrl, szCurrentLocationUrl;
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;

			szOriginalLocationUrl = GetLocationUrl();
			szCurrentLocationUrl = szOriginalLocationUrl;
			
			WriteCaptureLogMessage( "Original URL is " + szOriginalLocationUrl + "", 0 );

			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string szElementHTML;

			WriteCaptureLogMessage( "Searching for link '" + sLinkName + "' that contain the filter '" + sFilter + "'", 0 );
			
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					szElementHTML = ElemX.outerHTML;
					if( ( szElementHTML.ToUpper().IndexOf( sLinkName.ToUpper() ) >= 0 ) &&
						( szElementHTML.ToUpper().IndexOf( sFilter.ToUpper() ) >= 0 ) )
					{
						WriteCaptureLogMessage( "Link found, clicking link '" + sLinkName + "'", 0 );
						System.Threading.Thread.Sleep(3000);
						ElemX.click();

						if( bWait )
						{
							if( WaitForPage() == false )
							{
								WriteCaptureLogMessage( "WaitForPage() timed out for ClickLinkWithFilter()", 0 );

								szCurrentLocationUrl = GetLocationUrl();

								WriteCaptureLogMessage( "Current URL is " + szCurrentLocationUrl + "", 0 );
			
								if( szCurrentLocationUrl.Equals( szOriginalLocationUrl ) == false )
								{
									WriteCaptureLogMessage( "Attempting to refresh page", 0 );

									// Attempt to refresh the page
									Stop();
									if( Refresh( true ) == true )
									{
										WriteCaptureLogMessage( "Refresh successful", 0 );
									}
									else
									{
										WriteCaptureLogMessage( "Page cannot currently load", 0 );
										return(false);
									}
								}
								else
								{
									WriteCaptureLogMessage( "Attempting to re-click link", 0 );

									// Attempt to re-click the link
									ElemX.click();

									if( WaitForPage() == true )
									{
										WriteCaptureLogMessage( "Page loaded successfully", 0 );
									}
									else
									{
										WriteCaptureLogMessage( "Page cannot currently load", 0 );
										return(false);
									}
								}
							}
						
							System.Threading.Thread.Sleep(2000);
						}

						WriteCaptureLogMessage( "IE Driver method ClickLinkWithFilter() complete", 0 );
						return(true);
					}
				}
			}

			WriteCaptureLogMessage( "Link '" + sLinkName + "' not found", 0 );
			WriteCaptureLogMessage( "IE Driver method ClickLinkWithFilter() complete", 0 );
			return(false);
		}

		/// <summary>
		/// Picks the first anchor containing sLinkName but not sFilter. If sFilter is empty,
		/// IndexOf returns 0, so every anchor is excluded and the method returns false.
		/// </summary>
		public bool ClickLinkWithoutFilter( string sLinkName, string sFilter, bool bWait )
		{
			WriteCaptureLogMessage( "IE Driver method ClickLinkWithoutFilter() accessed", 0 );

			string szOriginalLocationUrl, szCurrentLocationUrl;
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;

			szOriginalLocationUrl = GetLocationUrl();
			szCurrentLocationUrl = szOriginalLocationUrl;
			
			WriteCaptureLogMessage( "Original URL is " + szOriginalLocationUrl + "", 0 );

			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string szElementHTML;

			WriteCaptureLogMessage( "Searching for link '" + sLinkName + "' while ignoring links with filter '" + sFilter + "'", 0 );
			
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					szElementHTML = ElemX.outerHTML;
					if( ( szElementHTML.ToUpper().IndexOf( sLinkName.ToUpper() ) >= 0 ) &&
						( szElementHTML.ToUpper().IndexOf( sFilter.ToUpper() ) < 0 ) )
					{
						WriteCaptureLogMessage( "Link found, clicking link '" + sLinkName + "'", 0 );
						System.Threading.Thread.Sleep(3000);
						ElemX.click();

						if( bWait )
						{
							if( WaitForPage() == false )
							{
								WriteCaptureLogMessage( "WaitForPage() timed out for ClickLinkWithoutFilter()", 0 );

								szCurrentLocationUrl = GetLocationUrl();

								WriteCaptureLogMessage( "Current URL is " + szCurrentLocationUrl + "", 0 );
			
								if( szCurrentLocationUrl.Equals( szOriginalLocationUrl ) == false )
								{
									WriteCaptureLogMessage( "Attempting to refresh page", 0 );

									// Attempt to refresh the page
									Stop();
									if( Refresh( true ) == true )
									{
										WriteCaptureLogMessage( "Refresh successful", 0 );
									}
									else
									{
										WriteCaptureLogMessage( "Page cannot currently load", 0 );
										return(false);
									}
								}
								else
								{
									WriteCaptureLogMessage( "Attempting to re-click link", 0 );

									// Attempt to re-click the link
									ElemX.click();

									if( WaitForPage() == true )
									{
										WriteCaptureLogMessage( "Page loaded successfully", 0 );
									}
									else
									{
										WriteCaptureLogMessage( "Page cannot currently load", 0 );
										return(false);
									}
								}
							}
						
							System.Threading.Thread.Sleep(2000);
						}

						WriteCaptureLogMessage( "IE Driver method ClickLinkWithoutFilter() complete", 0 );
						return(true);
					}
				}
			}

			WriteCaptureLogMessage( "Link '" + sLinkName + "' not found", 0 );
			WriteCaptureLogMessage( "IE Driver method ClickLinkWithoutFilter() complete", 0 );
			return(false);
		}

		/// <summary>
		/// Writes the body's innerText with the StreamWriter default UTF-8 encoding, overwriting
		/// any existing file.
		/// </summary>
		public void CreateTextFileFromDocument( string FilePathName )
		{
			WriteCaptureLogMessage( "IE Driver method CreateTextFileFromDocument() accessed", 0 );

			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;

			// Create a text file (.txt file)
			using StreamWriter WebHtmlFile = new StreamWriter( FilePathName );
			WebHtmlFile.Write( Document.body.innerText );
			WebHtmlFile.Close();

			WriteCaptureLogMessage( "IE Driver method CreateTextFileFromDocument() complete", 0 );
		}

		/// <summary>
		/// Only the body's innerHTML is saved, so the head and the body tag itself are not
		/// included.
		/// </summary>
		public void CreateHtmlFileFromDocument( string FilePathName )
		{
			WriteCaptureLogMessage( "IE Driver method CreateHtmlFileFromDocument() accessed", 0 );

			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;

			// Create an HTML file (.html file)
			using StreamWriter WebHtmlFile = new StreamWriter( FilePathName );
			WebHtmlFile.Write( Document.body.innerHTML );
			WebHtmlFile.Close();

			WriteCaptureLogMessage( "IE Driver method CreateHtmlFileFromDocument() complete", 0 );
		}

		/// <summary>
		/// Does not change the selection; it checks it. It scans OPTION elements whose outerHTML
		/// contains " SELECTED" and whose parent's outerHTML contains DropBoxName, then tests
		/// whether the option text starts with SelectedValue, ignoring case and surrounding spaces.
		/// Example: "Vermont Medicaid" matches "verm".
		/// </summary>
		public bool SetDropBoxSelectedValue( string DropBoxName, string SelectedValue, bool bWait )
		{
			WriteCaptureLogMessage( "IE Driver method SetDropBoxSelectedValue() accessed", 0 );

			int iLoopState = -1;
			bool Found=false;

			// iLoopState never changes, so this outer loop ends only through a return.
			while( iLoopState == -1 )
			{
				mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;

				mshtml.IHTMLElementCollection Elems = Document.all;
				Found=false;
				System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
				mshtml.IHTMLElement ElemX;
				while ( myEnumerator.MoveNext() )
				{
					ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
					if( ElemX.tagName.ToUpper() == "OPTION" )
					{
						if( ( ElemX.outerHTML.ToUpper().IndexOf( " SELECTED" ) > 0 ) &&
							( ElemX.parentElement.outerHTML.ToUpper().IndexOf( DropBoxName.ToUpper() ) > 0 ) )
						{
							Found=true;
							if( ElemX.innerText.Trim().ToUpper().StartsWith( SelectedValue.Trim().ToUpper() ) )
							{
								WriteCaptureLogMessage( "Found option '" + SelectedValue + "' for drop box '" + DropBoxName + "'", 0 );
								WriteCaptureLogMessage( "IE Driver method SetDropBoxSelectedValue() complete", 0 );
								return(true);
							}
							else if (ElemX.innerText.Trim().Length == 0)    
							{
								Found = false;
								break;
							}
							else 
							{
								// Assigning outerText replaces the option element with plain text.
								// This removes the non-matching selected option from the page, so
								// the next pass of the outer loop sees whichever option is
								// selected after it.
								ElemX.outerText = "";
							}
						}
					}
				}

				if( Found == false )
				{
					WriteCaptureLogMessage( "Could not find option '" + SelectedValue + "' for drop box '" + DropBoxName + "'", 0 );
					System.Console.WriteLine( "Unable to set drop box value. Possible causes: Drop box " + DropBoxName + " not found or " + SelectedValue + " is an invalid selection in the drop box" );

					WriteCaptureLogMessage( "IE Driver method SetDropBoxSelectedValue() complete", 0 );
					return(false);	// can't find drop box or value
				}
			}

			WriteCaptureLogMessage( "IE Driver method SetDropBoxSelectedValue() complete", 0 );
			return(false);
		}

		/// <summary>
		/// Same selected-option test as SetDropBoxSelectedValue, but it returns the matching
		/// option's innerHTML.
		/// </summary>
		public string SetDropBoxReturnValue( string DropBoxName, string SelectedValue, bool bWait )
		{
			WriteCaptureLogMessage( "IE Driver method SetDropBoxSelectedValue() accessed", 0 );

			int iLoopState = -1;
			bool Found=false;

			while( iLoopState == -1 )
			{
				mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;

				mshtml.IHTMLElementCollection Elems = Document.all;
				Found=false;
				System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
				mshtml.IHTMLElement ElemX;
				while ( myEnumerator.MoveNext() )
				{
					ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
					if( ElemX.tagName.ToUpper() == "OPTION" )
					{
						if( ( ElemX.outerHTML.ToUpper().IndexOf( " SELECTED" ) > 0 ) &&
							( ElemX.parentElement.outerHTML.ToUpper().IndexOf( DropBoxName.ToUpper() ) > 0 ) )
						{
							Found=true;
							if( ElemX.innerText.Trim().ToUpper().StartsWith( SelectedValue.Trim().ToUpper() ) )
							{
								WriteCaptureLogMessage( "Found option '" + SelectedValue + "' for drop box '" + DropBoxName + "'", 0 );
								WriteCaptureLogMessage( "IE Driver method SetDropBoxSelectedValue() complete", 0 );
								return(ElemX.innerHTML);
							}
							else if (ElemX.innerText.Trim().Length == 0)    
							{
								Found = false;
								break;
							}
							else 
							{
								ElemX.outerText = "";
							}
						}
					}
				}

				if( Found == false )
				{
					WriteCaptureLogMessage( "Could not find option '" + SelectedValue + "' for drop box '" + DropBoxName + "'", 0 );
					System.Console.WriteLine( "Unable to set drop box value. Possible causes: Drop box " + DropBoxName + " not found or " + SelectedValue + " is an invalid selection in the drop box" );

					break;
				}
			}

			WriteCaptureLogMessage( "IE Driver method SetDropBoxSelectedValue() complete", 0 );
			return("");
		}

		/// <summary>
		/// The option must start with sSelectedValue and also contain sFilter after its first
		/// character, since the test is IndexOf &gt; 0.
		/// </summary>
		public string SetDropBoxWithFilter( string sDropBoxName, string sSelectedValue, string sFilter, bool bWait )
		{
			WriteCaptureLogMessage( "IE Driver method SetDropBoxWithFilter() accessed", 0 );

			int iLoopState = -1;
			bool bFoundDropBox = false;

			while( iLoopState == -1 )
			{
				mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
		
				mshtml.IHTMLElementCollection Elems = Document.all;
				bFoundDropBox = false;
				System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
				mshtml.IHTMLElement ElemX;
				while ( myEnumerator.MoveNext() )
				{
					ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
					if( ElemX.tagName.ToUpper() == "OPTION" )
					{
						if( ( ElemX.outerHTML.ToUpper().IndexOf( " SELECTED" ) > 0 ) &&
							( ElemX.parentElement.outerHTML.ToUpper().IndexOf( sDropBoxName.ToUpper() ) > 0 ) )
						{
							bFoundDropBox = true;

							WriteCaptureLogMessage( "Found drop box '" + sDropBoxName + "'", 0 );

							if( ( ElemX.innerText.Trim().ToUpper().StartsWith( sSelectedValue.Trim().ToUpper() ) ) &&
								( ElemX.innerText.Trim().ToUpper().IndexOf( sFilter.Trim().ToUpper() ) > 0 ) )
							{
								WriteCaptureLogMessage( "Found option '" + sSelectedValue + "' with filter '" + sFilter + "'", 0 );
								WriteCaptureLogMessage( "IE Driver method SetDropBoxWithFilter() complete", 0 );
								return(ElemX.innerHTML);
							}
							else if (ElemX.innerText.Trim().Length == 0)    
							{
								iLoopState = 0;
								break;
							}
							else 
							{
								ElemX.outerText = "";
							}
						}
					}
				}

				if( bFoundDropBox )
				{
					WriteCaptureLogMessage( "Could not find options '" + sSelectedValue + "', '" + sFilter + "'", 0 );
				}
				else	// can't find drop box
				{
					WriteCaptureLogMessage( "Could not find drop box '" + sDropBoxName + "'", 0 );
					iLoopState = 0;
				}
			}

			WriteCaptureLogMessage( "IE Driver method SetDropBoxWithFilter() complete", 0 );
			return("");
		}

		/// <summary>
		/// Like SetDropBoxWithFilter, but both filters must appear after the first character of the
		/// option text.
		/// </summary>
		public string SetDropBoxWithFilters( string sDropBoxName, string sSelectedValue, string sFilter1, string sFilter2, bool bWait )
		{
			WriteCaptureLogMessage( "IE Driver method SetDropBoxWithFilters() accessed", 0 );

			int iLoopState = -1;
			bool bFoundDropBox = false;

			while( iLoopState == -1 )
			{
				mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
		
				mshtml.IHTMLElementCollection Elems = Document.all;
				bFoundDropBox = false;
				System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
				mshtml.IHTMLElement ElemX;
				while ( myEnumerator.MoveNext() )
				{
					ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
					if( ElemX.tagName.ToUpper() == "OPTION" )
					{
						if( ( ElemX.outerHTML.ToUpper().IndexOf( " SELECTED" ) > 0 ) &&
							( ElemX.parentElement.outerHTML.ToUpper().IndexOf( sDropBoxName.ToUpper() ) > 0 ) )
						{
							bFoundDropBox = true;

							WriteCaptureLogMessage( "Found drop box '" + sDropBoxName + "'", 0 );

							if( ( ElemX.innerText.Trim().ToUpper().StartsWith( sSelectedValue.Trim().ToUpper() ) ) &&
								( ElemX.innerText.Trim().ToUpper().IndexOf( sFilter1.Trim().ToUpper() ) > 0 ) &&
								( ElemX.innerText.Trim().ToUpper().IndexOf( sFilter2.Trim().ToUpper() ) > 0 ) )
							{
								WriteCaptureLogMessage( "Found option '" + sSelectedValue + "' with filters '" + sFilter1 + "' and '" + sFilter2 + "'", 0 );
								WriteCaptureLogMessage( "IE Driver method SetDropBoxWithFilters() complete", 0 );
								return(ElemX.innerHTML);
							}
							else if (ElemX.innerText.Trim().Length == 0)    
							{
								iLoopState = 0;
								break;
							}
							else 
							{
								ElemX.outerText = "";
							}
						}
					}
				}

				if( bFoundDropBox == false ) iLoopState = 0;
			}

			if( bFoundDropBox )
			{
				WriteCaptureLogMessage( "Could not find options '" + sSelectedValue + "' with filters '" + sFilter1 + "' and '" + sFilter2 + "'", 0 );
			}
			else	// can't find drop box
			{
				WriteCaptureLogMessage( "Could not find options '" + sSelectedValue + "' with filters '" + sFilter1 + "' and '" + sFilter2 + "'", 0 );
			}

			WriteCaptureLogMessage( "IE Driver method SetDropBoxWithFilters() complete", 0 );
			return("");
		}

		/// <summary>
		/// The event is fired on the select element, with an event object from the document that
		/// holds it. It fires only when an onchange handler is present, meaning onchange is not
		/// DBNull.
		/// </summary>
		public void FireEventForDropBox( string DropBoxName, string EventName, bool bWait )
		{
			mshtml.HTMLDocument Document = ieMain.Document as mshtml.HTMLDocument;
			mshtml.HTMLSelectElement Combo = Document.all.item( DropBoxName, 0 ) as mshtml.HTMLSelectElement;
			
			if( Combo.onchange != System.DBNull.Value )
			{
			   mshtml.IHTMLDocument4 thisDoc = Combo.document as mshtml.IHTMLDocument4; 
				object Empty=null;
				object eventObj = thisDoc.CreateEventObject( ref Empty ); 
				Combo.FireEvent( EventName, ref eventObj ); 

				if( bWait == true )
				{
					WaitForPage();
				}
			}
		}

		/// <summary>
		/// Runs the script in the page's window through execScript. Script errors surface from the
		/// COM call.
		/// </summary>
		public void ExecuteJavaScript( string ScriptToExecute, bool bWait )
		{
			mshtml.HTMLDocument resultDoc = ieMain.Document as mshtml.HTMLDocument;
			mshtml.HTMLWindow2 window = resultDoc.Script as mshtml.HTMLWindow2; 
			window.execScript( ScriptToExecute, "javascript" );

			if( bWait )
			{
				WaitForPage();
			}
		}

		public void ExecuteCommand( string CommandToExecute, bool bWait )
		{
			object Empty=null;
			mshtml.HTMLDocument resultDoc = ieMain.Document as mshtml.HTMLDocument;
			resultDoc.execCommand( CommandToExecute, false, Empty );

			if( bWait )
			{
				WaitForPage();
			}
		}

		public void OpenUrl( string sUrlToOpen, bool bWait )
		{
			object Empty=null;
			mshtml.HTMLDocument resultDoc = ieMain.Document as mshtml.HTMLDocument;
			resultDoc.open( sUrlToOpen, Empty, Empty, Empty );

			if( bWait )
			{
				WaitForPage();
			}
		}

		/// <summary>
		/// The tag name is compared case-sensitively with "INPUT". Every input whose outerHTML
		/// contains CheckName after position 0 is clicked, not just the first one.
		/// </summary>
		public void CheckToClickCheckbox( string CheckName, bool Wait )
		{
			WriteCaptureLogMessage( "IE Driver method CheckToClickCheckbox() accessed", 0 );
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.Equals( "INPUT" ) == true )
				{
					string szElementHTML = ElemX.outerHTML;
					if( szElementHTML.IndexOf( CheckName ) > 0  )
					{
						WriteCaptureLogMessage( "Found check box '" + szElementHTML + "', clicking it", 0 );
						ElemX.click();

						if( Wait )
						{
							WaitForPage();
							System.Threading.Thread.Sleep(2000);
						}
					}
				}
			}

			WriteCaptureLogMessage( "IE Driver method CheckToClickCheckbox() complete", 0 );
		}

		/// <summary>
		/// document.all includes the HTML and BODY elements, so this matches text anywhere on the
		/// page, ignoring case. If szError is empty, it matches as soon as any element has text.
		/// </summary>
		public bool CheckPageForError( string szError )
		{
			WriteCaptureLogMessage( "IE Driver method CheckPageForError() accessed", 0 );

			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;

			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;

			WriteCaptureLogMessage( "Searching for error string '" + szError + "'", 0 );

			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ( ElemX.innerText != null ) &&
					( ElemX.innerText.ToUpper().IndexOf( szError.ToUpper() ) >= 0 ) )
				{
						WriteCaptureLogMessage( "Found error string '" + szError + "'", 0 );
						WriteCaptureLogMessage( "IE Driver method CheckPageForError() complete", 0 );
						return(true);
				}
			}

			WriteCaptureLogMessage( "Error string '" + szError + "' was not found", 0 );
			WriteCaptureLogMessage( "IE Driver method CheckPageForError() complete", 0 );
			return(false);
		}

		public bool CheckPageForMessage( string szMessage )
		{
			WriteCaptureLogMessage( "IE Driver method CheckPageForMessage() accessed", 0 );

			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;

			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;

			WriteCaptureLogMessage( "Searching for message string '" + szMessage + "'", 0 );

			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ( ElemX.innerText != null ) &&
					( ElemX.innerText.ToUpper().IndexOf( szMessage.ToUpper() ) >= 0 ) )
				{
						WriteCaptureLogMessage( "Found message string '" + szMessage + "'", 0 );
						WriteCaptureLogMessage( "IE Driver method CheckPageForMessage() complete", 0 );
						return(true);
				}
			}

			WriteCaptureLogMessage( "Message string '" + szMessage + "' was not found", 0 );
			WriteCaptureLogMessage( "IE Driver method CheckPageForMessage() complete", 0 );
			return(false);
		}

		/// <summary>
		/// Stores the outerHTML of matching anchors in FileNames, which the caller must size. One
		/// anchor that matches two types fills two slots. Example: the types ".txt" and "txt" both
		/// match one link, so iCount rises by 2. Too small an array throws
		/// IndexOutOfRangeException. Null entries in FileTypes are skipped.
		/// </summary>
		public void GetFileNames( string[] FileNames, string[] FileTypes )
		{
			WriteCaptureLogMessage( "IE Driver method GetFileNames() accessed", 0 );

			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string ElementHTML;
			int iCount = 0;

			WriteCaptureLogMessage( "Searching for file names for download types", 0 );
			
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					ElementHTML = ElemX.outerHTML;
					foreach( string FileTypeX in FileTypes )
					{
						if ( FileTypeX != null )
						{
							// outerHTML starts with "<A", so position 0 can never be a real match.
							// Any occurrence counts.
							if( ElementHTML.ToUpper().IndexOf( FileTypeX.ToUpper() ) > 0 )
							{
								WriteCaptureLogMessage( "Found file name '" + ElemX.outerHTML + "'", 0 );
								FileNames[iCount] = ElemX.outerHTML;
								iCount++;
							}
						}
					}
				}
			}

			WriteCaptureLogMessage( "IE Driver method GetFileNames() complete", 0 );
		}

		/// <summary>
		/// Same matching as GetFileNames, but it stores the link text (innerHTML) instead of the
		/// whole tag.
		/// </summary>
		public void GetExactFileNames( string[] FileNames, string[] FileTypes )
		{
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string ElementHTML;
			int iCount = 0;
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					ElementHTML = ElemX.outerHTML;
					foreach( string FileTypeX in FileTypes )
					{
						if ( FileTypeX != null )
						{
							if( ElementHTML.ToUpper().IndexOf( FileTypeX.ToUpper() ) > 0 )
							{	
								FileNames[iCount] = ElemX.innerHTML;
								iCount++;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// FileNames and FileLinks are parallel arrays. The same index holds one anchor's text and
		/// its full tag.
		/// </summary>
		public void GetFileNamesAndLinks( string[] FileNames, string[] FileLinks, string[] FileTypes )
		{
			WriteCaptureLogMessage( "IE Driver method GetFileNamesAndLinks() accessed", 0 );

			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string ElementHTML;
			int iCount = 0;
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					ElementHTML = ElemX.outerHTML;
					foreach( string FileTypeX in FileTypes )
					{
						if ( FileTypeX != null )
						{
							if( ElementHTML.ToUpper().IndexOf( FileTypeX.ToUpper() ) > 0 )
							{	
								WriteCaptureLogMessage( "Found file name '" + ElemX.innerHTML + "'", 0 );
								FileNames[iCount] = ElemX.innerHTML;
								FileLinks[iCount] = ElemX.outerHTML;
								iCount++;
							}
						}
					}
				}
			}

			WriteCaptureLogMessage( "IE Driver method GetFileNamesAndLinks() complete", 0 );
		}

		/// <summary>
		/// The filter must also appear in the anchor's outerHTML, ignoring case, for the anchor to
		/// be stored.
		/// </summary>
		public void GetFileNamesAndLinksWithFilter( string[] sFileNames, string[] sFileLinks, string[] sFileTypes, string sFilter )
		{
			WriteCaptureLogMessage( "IE Driver method GetFileNamesAndLinksWithFilter() accessed", 0 );

			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string ElementHTML;
			int iCount = 0;
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					ElementHTML = ElemX.outerHTML;
					foreach( string FileTypeX in sFileTypes )
					{
						if ( FileTypeX != null )
						{
							if( ( ElementHTML.ToUpper().IndexOf( FileTypeX.ToUpper() ) > 0 ) &&
								( ElementHTML.ToUpper().IndexOf( sFilter.ToUpper() ) > 0 ) )
							{	
								WriteCaptureLogMessage( "Found file name '" + ElemX.innerHTML + "'", 0 );
								sFileNames[iCount] = ElemX.innerHTML;
								sFileLinks[iCount] = ElemX.outerHTML;
								iCount++;
							}
						}
					}
				}
			}

			WriteCaptureLogMessage( "IE Driver method GetFileNamesAndLinksWithFilter() complete", 0 );
		}

		/// <summary>
		/// Anchors whose outerHTML contains sFilter are skipped. An empty sFilter skips them all.
		/// </summary>
		public void GetFileNamesAndLinksWithoutFilter( string[] sFileNames, string[] sFileLinks, string[] sFileTypes, string sFilter )
		{
			WriteCaptureLogMessage( "IE Driver method GetFileNamesAndLinksWithoutFilter() accessed", 0 );

			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string ElementHTML;
			int iCount = 0;
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					ElementHTML = ElemX.outerHTML;
					foreach( string FileTypeX in sFileTypes )
					{
						if ( FileTypeX != null )
						{
							if( ( ElementHTML.ToUpper().IndexOf( FileTypeX.ToUpper() ) > 0 ) &&
								( ElementHTML.ToUpper().IndexOf( sFilter.ToUpper() ) < 0 ) )
							{	
								WriteCaptureLogMessage( "Found file name '" + ElemX.innerHTML + "'", 0 );
								sFileNames[iCount] = ElemX.innerHTML;
								sFileLinks[iCount] = ElemX.outerHTML;
								iCount++;
							}
						}
					}
				}
			}

			WriteCaptureLogMessage( "IE Driver method GetFileNamesAndLinksWithoutFilter() complete", 0 );
		}

		/// <summary>
		/// Stores the outerHTML of anchors that match a type and do not contain ExcludeLabel.
		/// </summary>
		public void GetExclusiveFileNames( string[] FileNames, string[] FileTypes, string ExcludeLabel )
		{
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string ElementHTML;
			int iCount = 0;
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					ElementHTML = ElemX.outerHTML;
					foreach( string FileTypeX in FileTypes )
					{
						if ( FileTypeX != null )
						{
							
							if( ( ElementHTML.ToUpper().IndexOf( FileTypeX.ToUpper() ) > 0 ) &&
								( ElementHTML.ToUpper().IndexOf( ExcludeLabel.ToUpper() ) < 0 ) )
							{	
								FileNames[iCount] = ElemX.outerHTML;
								iCount++;
							}
						}
					}
				}
			}
		}

		public void GetExactExclusiveFileNames( string[] FileNames, string[] FileTypes, string ExcludeLabel )
		{
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string ElementHTML;
			int iCount = 0;
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					ElementHTML = ElemX.outerHTML;
					foreach( string FileTypeX in FileTypes )
					{
						if ( FileTypeX != null )
						{
							
							if( ( ElementHTML.ToUpper().IndexOf( FileTypeX.ToUpper() ) > 0 ) &&
								( ElementHTML.ToUpper().IndexOf( ExcludeLabel.ToUpper() ) < 0 ) )
							{	
								FileNames[iCount] = ElemX.innerHTML;
								iCount++;
							}
						}
					}
				}
			}
		}

		public void GetFilteredFileNamesByAnchor( string[] FileNames, string[] FileTypes, string ExcludeLabel )
		{
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string ElementHTML;
			int iCount = 0;
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					ElementHTML = ElemX.outerHTML;
					foreach( string FileTypeX in FileTypes )
					{
						if ( FileTypeX != null )
						{
							
							if( ( ElementHTML.ToUpper().IndexOf( FileTypeX.ToUpper() ) > 0 ) &&
								( ElementHTML.ToUpper().IndexOf( ExcludeLabel.ToUpper() ) < 0 ) )
							{	
								FileNames[iCount] = ElemX.innerHTML;
								iCount++;
							}
						}
					}
				}
			}
		}
 
		/// <summary>
		/// Same test as GetFilteredFileNamesByAnchor, applied to B (bold) elements instead of
		/// anchors.
		/// </summary>
		public void GetFilteredFileNamesByBoldText( string[] FileNames, string[] FileTypes, string ExcludeLabel )
		{
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string ElementHTML;
			int iCount = 0;
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "B" ) )
				{
					ElementHTML = ElemX.outerHTML;
					foreach( string FileTypeX in FileTypes )
					{
						if ( FileTypeX != null )
						{
							if( ( ElementHTML.ToUpper().IndexOf( FileTypeX.ToUpper() ) > 0 ) &&
								( ElementHTML.ToUpper().IndexOf( ExcludeLabel.ToUpper() ) < 0 ) )
							{	
								FileNames[iCount] = ElemX.innerHTML;
								iCount++;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Types and ranges are tested against the link text only, not the href. An anchor stores
		/// once for each matching type and range pair.
		/// </summary>
		public void GetFileNamesByAnchorAndRange( string[] sFileNames, string[] sFileTypes, string[] sRange )
		{
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string szText;
			int iCount = 0;
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					szText = ElemX.innerHTML;
					foreach( string sFileTypeX in sFileTypes )
					{
						if( sFileTypeX != null )
						{
							if( szText.ToUpper().IndexOf( sFileTypeX.ToUpper() ) >= 0 )
							{
								foreach( string sRangeX in sRange )
								{
									if( sRangeX != null )
									{
										if( szText.ToUpper().IndexOf( sRangeX.ToUpper() ) >= 0 )
										{	
											sFileNames[iCount] = szText;
											iCount++;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		public void GetFileNamesAndLinksWithoutFilterByRange( string[] sFileNames, string[] sFileLinks, string[] sFileTypes, string[] sRange, string sFilter )
		{
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string szHTML = "", szText = "";
			int iCount = 0;
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) )
				{
					szHTML = ElemX.outerHTML;
					szText = ElemX.innerHTML;
					foreach( string sFileTypeX in sFileTypes )
					{
						if( sFileTypeX != null )
						{
							if( ( szHTML.ToUpper().IndexOf( sFileTypeX.ToUpper() ) > 0 ) &&
								( szHTML.ToUpper().IndexOf( sFilter.ToUpper() ) < 0 ) )
							{
								foreach( string sRangeX in sRange )
								{
									if( sRangeX != null )
									{
										if( szHTML.ToUpper().IndexOf( sRangeX.ToUpper() ) >= 0 )
										{	
											WriteCaptureLogMessage( "Found file name '" + szText + "'", 0 );
											sFileNames[iCount] = szText;
											sFileLinks[iCount] = szHTML;
											iCount++;

											// Clearing the strings after a hit stops the same
											// anchor from matching further range or type entries,
											// so each anchor fills at most one slot.
											szHTML = "";
											szText = "";
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A matching anchor arms Found. The next TD element is then tested against the ranges and
		/// stores the anchor's innerText. The state resets after that first TD whether it matched
		/// or not.
		/// </summary>
		public void GetFileNamesByTableAndRange( string[] sFileNames, string[] sFileTypes, string[] sRange )
		{
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			int iCount = 0;
			bool Found = false;
			string szAnchorText = "", szTdHtml = "", szTdText = "";

			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "A" ) && !Found )
				{
					szAnchorText = ElemX.innerHTML;
					szTdText = ElemX.innerText;
					foreach( string sFileTypeX in sFileTypes )
					{
						if( sFileTypeX != null )
						{
							if( szAnchorText.ToUpper().IndexOf( sFileTypeX.ToUpper() ) >= 0 )
							{
								Found = true;
							}
						}
					}
				}
				if( ElemX.tagName.ToUpper().Equals( "TD" ) )
				{
					if( Found == true )
					{
						szTdHtml = ElemX.innerHTML;
						foreach( string sRangeX in sRange )
						{
							if( sRangeX != null )
							{
								if( szTdHtml.ToUpper().IndexOf( sRangeX.ToUpper() ) >= 0 )
								{	
									sFileNames[iCount] = szTdText;
									iCount++;
								}
							}
						}

						szAnchorText = "";
						szTdHtml = "";
						szTdText = "";
						Found = false;
					}
				}
			}
		}

		/// <summary>
		/// Returns the innerHTML of the first B element after a paragraph that contains sFilter,
		/// even if the B element is outside that paragraph. Returns "" if there is none.
		/// </summary>
		public string GetBoldTextContentsInParagraph( string sFilter )
		{
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLElementCollection Elems = Document.all;
			System.Collections.IEnumerator myEnumerator = Elems.GetEnumerator();
			mshtml.IHTMLElement ElemX;
			string szHTML;
			bool Found=false;
			while ( myEnumerator.MoveNext() )
			{
				ElemX = (mshtml.IHTMLElement)myEnumerator.Current;
				if( ElemX.tagName.ToUpper().Equals( "P" ) && !Found )
				{
					szHTML = ElemX.outerHTML;
					if( ( szHTML != null ) && ( szHTML.ToUpper().IndexOf( sFilter.ToUpper() ) > 0 ) )
					{
						Found = true;
					}
				}
				if( ElemX.tagName.ToUpper().Equals( "B" ) )
				{
					if( Found == true )
					{	
						return( ElemX.innerHTML );
					}
				}
			}
			// not found
			return( "" );
		}

		/// <summary>
		/// Same recovery logic as ClickButton, applied to a form found by name through
		/// document.all, with a re-submit in place of a re-click.
		/// </summary>
		public bool SubmitFormByName( string sFormName, bool bWait )
		{
			WriteCaptureLogMessage( "IE Driver method SubmitFormByName() accessed", 0 );

			string szOriginalLocationUrl, szCurrentLocationUrl;
			mshtml.HTMLDocument Document = (mshtml.HTMLDocument)ieMain.Document;
			mshtml.IHTMLFormElement FormX = (mshtml.IHTMLFormElement)Document.all.item( sFormName, 0 );

			szOriginalLocationUrl = GetLocationUrl();
			szCurrentLocationUrl = szOriginalLocationUrl;
			
			WriteCaptureLogMessage( "Original URL is " + szOriginalLocationUrl + "", 0 );
			WriteCaptureLogMessage( "Submitting form '" + sFormName + "'", 0 );
			FormX.submit();

			if( bWait )
			{	
				if( WaitForPage() == false )
				{
					WriteCaptureLogMessage( "WaitForPage() timed out for ClickButton()", 0 );

					szCurrentLocationUrl = GetLocationUrl();

					WriteCaptureLogMessage( "Current URL is " + szCurrentLocationUrl + "", 0 );

					if( szCurrentLocationUrl.Equals( szOriginalLocationUrl ) == false )
					{
						WriteCaptureLogMessage( "Attempting to refresh page", 0 );

						// Attempt to refresh the page
						Stop();
						if( Refresh( true ) == true )
						{
							WriteCaptureLogMessage( "Refresh successful", 0 );
						}
						else
						{
							WriteCaptureLogMessage( "Page cannot currently load", 0 );
							return(false);
						}
					}
					else
					{
						WriteCaptureLogMessage( "Attempting to re-submit form", 0 );

						// Attempt to re-submit the form
						FormX.submit();

						if( WaitForPage() == true )
						{
							WriteCaptureLogMessage( "Page loaded successfully", 0 );
						}
						else
						{
							WriteCaptureLogMessage( "Page cannot currently load", 0 );
							return(false);
						}
					}
				}
				
				System.Threading.Thread.Sleep(2000);
			}

			WriteCaptureLogMessage( "IE Driver method SubmitFormByName() complete", 0 );
			return(true);
		}

		public void SubmitFormThatEditBoxIsIn( string EditboxName )
		{
			mshtml.IHTMLFormElement webForm;
			mshtml.HTMLInputElement webElem = GetElement( EditboxName );
			webForm = (mshtml.IHTMLFormElement) webElem.form;
			if ( webForm != null )
				webForm.submit();
			// Waits even when the edit box has no form and nothing was submitted.
			WaitForPage();	
		}

		/// <summary>
		/// Walks the frame names in order, each one looked up inside the previous frame's document.
		/// An empty list returns the top document.
		/// </summary>
		private mshtml.IHTMLDocument2 Document2FromFrameList( System.Collections.ArrayList FrameList )
		{
			mshtml.IHTMLDocument2 doc = (mshtml.IHTMLDocument2)ieMain.Document;
			foreach( string FrameName in FrameList )
			{
				mshtml.HTMLFrameBase HfX = (mshtml.HTMLFrameBase)doc.all.item( FrameName, 0 );
				SHDocVw.IWebBrowser2 WbX = (SHDocVw.IWebBrowser2)HfX;
				doc = (mshtml.IHTMLDocument2)WbX.Document;
			}
			return( doc );
		}

		public void EditBoxInFrameSet( System.Collections.ArrayList FrameList, string Editboxname, string Value )
		{
			mshtml.IHTMLDocument2 doc = Document2FromFrameList( FrameList );
			mshtml.HTMLInputElement webElem = (mshtml.HTMLInputElement)doc.all.item( Editboxname, 0 );
			webElem.value = Value;
		}

		public void FormInFrameSubmit( System.Collections.ArrayList FrameList, string FormName )
		{
			mshtml.IHTMLDocument2 doc = Document2FromFrameList( FrameList );
			mshtml.IHTMLFormElement frmSelection = (mshtml.IHTMLFormElement)doc.all.item( FormName, 0 );
			frmSelection.submit();
		}
	} /* End of class IeDriver */
} /* End of namespace AlroNor */
