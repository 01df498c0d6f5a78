// Stand-in for Internet Explorer's SHDocVw COM interop. Internet Explorer can't run here, so this
// browser has no window: it loads pages through AngleSharp (file: and http: URLs), which parses
// them, runs their scripts and submits their forms.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Io;
using AngleSharp.Io.Network;
using AngleSharp.Js;

namespace SHDocVw
{
	public enum tagREADYSTATE
	{
		READYSTATE_UNINITIALIZED = 0,
		READYSTATE_LOADING = 1,
		READYSTATE_LOADED = 2,
		READYSTATE_INTERACTIVE = 3,
		READYSTATE_COMPLETE = 4
	}

	public interface IWebBrowser2
	{
		object Document { get; }
	}

	public interface InternetExplorer : IWebBrowser2
	{
		bool Busy { get; }
		tagREADYSTATE ReadyState { get; }
		string LocationURL { get; }
		string LocationName { get; }
		bool Visible { get; set; }
		int HWND { get; }
		void Navigate2( ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers );
		void Refresh();
		void Stop();
		void GoBack();
		void GoForward();
		void Quit();
	}

	public class InternetExplorerClass : InternetExplorer
	{
		static int iLastHandle = 0;

		// A server that never answers keeps the page loading until Stop, as in the browser.
		readonly IBrowsingContext Context = BrowsingContext.New( Configuration.Default
			.With( new FileRequester() )
			.With( new HttpClientRequester( new HttpClient { Timeout = Timeout.InfiniteTimeSpan } ) )
			.WithDefaultLoader( new LoaderOptions { IsResourceLoadingEnabled = true } )
			.WithJs() );
		readonly List<string> History = new List<string>();
		int iHistoryIndex = -1;
		string szNavigated = "", szNavigatedHref = "";
		CancellationTokenSource LoadCancel = null;
		volatile bool bBusy = false;
		bool bQuit = false;

		public int HWND { get; } = Interlocked.Increment( ref iLastHandle );
		public bool Visible { get; set; }
		public bool Busy { get { return( bBusy ); } }

		public tagREADYSTATE ReadyState
		{
			get
			{
				if( bBusy ) return( tagREADYSTATE.READYSTATE_LOADING );
				return( Context.Active == null ? tagREADYSTATE.READYSTATE_UNINITIALIZED : tagREADYSTATE.READYSTATE_COMPLETE );
			}
		}

		public object Document
		{
			get { return( Context.Active == null ? null : new mshtml.HTMLDocument( Context.Active, this ) ); }
		}

		/// <summary>
		/// The address as it was navigated to, or the page's own where the load landed elsewhere.
		/// </summary>
		public string LocationURL
		{
			get
			{
				string szUrl = Context.Active == null ? "" : Context.Active.Url;
				return( szUrl == szNavigatedHref ? szNavigated : szUrl );
			}
		}

		public string LocationName
		{
			get { return( Context.Active == null ? "" : Context.Active.Title ); }
		}

		public void Navigate2( ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers )
		{
			Load( (string)URL, true );
		}

		public void Refresh()
		{
			if( Context.Active != null ) Load( LocationURL, false );
		}

		public void GoBack()
		{
			if( iHistoryIndex > 0 ) Load( History[--iHistoryIndex], false );
		}

		public void GoForward()
		{
			if( iHistoryIndex < History.Count - 1 ) Load( History[++iHistoryIndex], false );
		}

		public void Stop()
		{
			if( LoadCancel != null ) LoadCancel.Cancel();
			bBusy = false;
		}

		/// <summary>
		/// Closes the window; a window that is closed refuses to quit again, as the browser does.
		/// </summary>
		public void Quit()
		{
			if( bQuit ) throw new COMException( "The browser window has been closed." );
			Stop();
			bQuit = true;
		}

		internal void Load( string szUrl, bool bAddToHistory )
		{
			Load( Context, new DocumentRequest( new Url( szUrl ) ), szUrl, bAddToHistory );
		}

		/// <summary>
		/// Starts loading the page into the browsing context (the window's or a frame's) and returns
		/// at once; Busy stays true until the page has loaded, failed or been stopped.
		/// </summary>
		internal void Load( IBrowsingContext Target, DocumentRequest Request, string szUrl, bool bAddToHistory )
		{
			CancellationTokenSource Cancel = new CancellationTokenSource();
			if( LoadCancel != null ) LoadCancel.Cancel();
			LoadCancel = Cancel;
			bBusy = true;
			Task.Run( async () =>
			{
				try
				{
					await Target.OpenAsync( Request, Cancel.Token );
					if( Target == Context && !Cancel.IsCancellationRequested )
					{
						szNavigated = szUrl ?? Request.Target.Href;
						szNavigatedHref = Request.Target.Href;
						if( bAddToHistory )
						{
							History.RemoveRange( iHistoryIndex + 1, History.Count - iHistoryIndex - 1 );
							History.Add( LocationURL );
							iHistoryIndex++;
						}
					}
				}
				catch( Exception )
				{
					// A load that fails or is stopped leaves the page that was shown before it.
				}
				finally
				{
					if( LoadCancel == Cancel ) bBusy = false;
				}
			} );
		}
	}
}
