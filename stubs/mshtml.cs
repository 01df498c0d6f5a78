// Stand-in for Internet Explorer's mshtml COM interop: the page objects of the stand-in browser in
// SHDocVw.cs, each wrapping an AngleSharp node. Loads that a click or a submit starts go through
// the browser, so that it is busy until the next page has loaded.
using System;
using System.Collections;
using System.Linq;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Dom.Events;
using AngleSharp.Html.Dom;
using AngleSharp.Io;
using AngleSharp.Js;

namespace mshtml
{
	public interface IHTMLDocument2
	{
		IHTMLElementCollection all { get; }
	}

	public interface IHTMLDocument4
	{
		object CreateEventObject( ref object pvarEventObject );
	}

	public interface IHTMLElementCollection : IEnumerable
	{
		object item( object name, object index );
	}

	public interface IHTMLElement
	{
		string tagName { get; }
		string outerHTML { get; }
		string innerHTML { get; }
		string innerText { get; }
		string outerText { get; set; }
		IHTMLElement parentElement { get; }
		void click();
	}

	public interface IHTMLFormElement
	{
		void submit();
	}

	public class HTMLDocument : IHTMLDocument2, IHTMLDocument4
	{
		readonly IDocument Document;
		readonly SHDocVw.InternetExplorerClass Browser;

		internal HTMLDocument( IDocument Document, SHDocVw.InternetExplorerClass Browser )
		{
			this.Document = Document;
			this.Browser = Browser;
		}

		public IHTMLElementCollection all
		{
			get { return( new HTMLElementCollection( Document.All, Browser ) ); }
		}

		public IHTMLElement body
		{
			get { return( HTMLElement.Wrap( Document.Body, Browser ) ); }
		}

		public object Script
		{
			get { return( new HTMLWindow2( Document ) ); }
		}

		public IHTMLElement getElementById( string v )
		{
			return( HTMLElement.Wrap( Document.GetElementById( v ), Browser ) );
		}

		public IHTMLElementCollection getElementsByTagName( string v )
		{
			return( new HTMLElementCollection( Document.GetElementsByTagName( v ), Browser ) );
		}

		public bool execCommand( string cmdID, bool showUI, object value )
		{
			return( Document.ExecuteCommand( cmdID, showUI, value as string ) );
		}

		public object open( string url, object name, object features, object replace )
		{
			Browser.Load( new Url( new Url( Document.Url ), url ).Href, true );
			return( null );
		}

		public object CreateEventObject( ref object pvarEventObject )
		{
			return( new Event() );
		}
	}

	public class HTMLWindow2
	{
		readonly IDocument Document;

		internal HTMLWindow2( IDocument Document )
		{
			this.Document = Document;
		}

		public object execScript( string code, string language )
		{
			return( Document.ExecuteScript( code ) );
		}
	}

	class HTMLElementCollection : IHTMLElementCollection
	{
		readonly IElement[] Elements;
		readonly SHDocVw.InternetExplorerClass Browser;

		internal HTMLElementCollection( System.Collections.Generic.IEnumerable<IElement> Elements, SHDocVw.InternetExplorerClass Browser )
		{
			this.Elements = Elements.ToArray();
			this.Browser = Browser;
		}

		/// <summary>
		/// The index-th element whose id or name is name, or null.
		/// </summary>
		public object item( object name, object index )
		{
			IElement Found = Elements.Where( E => E.Id == (string)name || E.GetAttribute( "name" ) == (string)name )
				.ElementAtOrDefault( Convert.ToInt32( index ) );
			return( HTMLElement.Wrap( Found, Browser ) );
		}

		public IEnumerator GetEnumerator()
		{
			return( Elements.Select( E => HTMLElement.Wrap( E, Browser ) ).GetEnumerator() );
		}
	}

	public class HTMLElement : IHTMLElement
	{
		internal readonly IElement Element;
		internal readonly SHDocVw.InternetExplorerClass Browser;

		internal HTMLElement( IElement Element, SHDocVw.InternetExplorerClass Browser )
		{
			this.Element = Element;
			this.Browser = Browser;
		}

		/// <summary>
		/// Each element comes back as the type that its tag makes it in the browser.
		/// </summary>
		internal static HTMLElement Wrap( IElement Element, SHDocVw.InternetExplorerClass Browser )
		{
			switch( Element == null ? null : Element.TagName )
			{
				case null: return( null );
				case "INPUT": return( new HTMLInputElement( Element, Browser ) );
				case "SELECT": return( new HTMLSelectElement( Element, Browser ) );
				case "FORM": return( new HTMLFormElement( Element, Browser ) );
				case "FRAME":
				case "IFRAME": return( new HTMLFrameBase( Element, Browser ) );
				default: return( new HTMLElement( Element, Browser ) );
			}
		}

		public string tagName
		{
			get { return( Element.TagName ); }
		}

		/// <summary>
		/// An option is written with selected when it is the selected one now, as the browser does.
		/// </summary>
		public string outerHTML
		{
			get
			{
				IHtmlOptionElement Option = Element as IHtmlOptionElement;
				if( Option == null ) return( Element.OuterHtml );
				IElement Copy = (IElement)Option.Clone( true );
				if( Option.IsSelected ) Copy.SetAttribute( "selected", "" );
				else Copy.RemoveAttribute( "selected" );
				return( Copy.OuterHtml );
			}
		}

		public string innerHTML
		{
			get { return( Element.InnerHtml ); }
		}

		public string innerText
		{
			get { return( Element.TextContent ); }
		}

		/// <summary>
		/// Setting it replaces the element with the text.
		/// </summary>
		public virtual string outerText
		{
			get { return( Element.TextContent ); }
			set { Element.Replace( Element.Owner.CreateTextNode( value ) ); }
		}

		public IHTMLElement parentElement
		{
			get { return( Wrap( Element.ParentElement, Browser ) ); }
		}

		/// <summary>
		/// Fires the click event for the page's handlers, then does what the element does when
		/// clicked, unless a handler cancelled it.
		/// </summary>
		public void click()
		{
			if( Element.Dispatch( new Event( "click", true, true ) ) ) Activate();
		}

		protected virtual void Activate()
		{
			IHtmlAnchorElement Anchor = Element as IHtmlAnchorElement;
			if( Anchor != null ) Browser.Load( Anchor.Owner.Context, new DocumentRequest( new Url( Anchor.Href ) ), null, true );
		}
	}

	public class HTMLInputElement : HTMLElement
	{
		internal HTMLInputElement( IElement Element, SHDocVw.InternetExplorerClass Browser ) : base( Element, Browser ) { }

		IHtmlInputElement Input
		{
			get { return( (IHtmlInputElement)Element ); }
		}

		/// <summary>
		/// What the field sends when its form is submitted.
		/// </summary>
		public string value
		{
			get { return( Input.Value ); }
			set { Input.Value = value; }
		}

		public object form
		{
			get { return( Wrap( Input.Form, Browser ) ); }
		}

		/// <summary>
		/// A button's text is its value.
		/// </summary>
		public override string outerText
		{
			get { return( Input.Type == "submit" || Input.Type == "button" || Input.Type == "reset" ? Input.Value : base.outerText ); }
		}

		public void focus()
		{
			Input.DoFocus();
		}

		public void setActive()
		{
			Input.DoFocus();
		}

		/// <summary>
		/// Removes the attributes but id, name and type: the browser keeps an input's type once it
		/// is made.
		/// </summary>
		public void clearAttributes()
		{
			foreach( string szName in Element.Attributes.Select( A => A.Name ).ToArray() )
			{
				if( szName != "id" && szName != "name" && szName != "type" ) Element.RemoveAttribute( szName );
			}
		}

		protected override void Activate()
		{
			if( Input.Type == "checkbox" ) Input.IsChecked = !Input.IsChecked;
			else if( Input.Type == "radio" ) Input.IsChecked = true;
			else if( Input.Type == "submit" && Input.Form != null ) HTMLFormElement.Submit( Input.Form, Input, Browser );
		}
	}

	public class HTMLFormElement : HTMLElement, IHTMLFormElement
	{
		internal HTMLFormElement( IElement Element, SHDocVw.InternetExplorerClass Browser ) : base( Element, Browser ) { }

		public void submit()
		{
			Submit( (IHtmlFormElement)Element, null, Browser );
		}

		/// <summary>
		/// Loads the form's submission into the frame or window that its target names.
		/// </summary>
		internal static void Submit( IHtmlFormElement Form, IHtmlElement Submitter, SHDocVw.InternetExplorerClass Browser )
		{
			Browser.Load( Form.Owner.Context.ResolveTargetContext( Form.Target ), Form.GetSubmission( Submitter ), null, true );
		}
	}

	public class HTMLSelectElement : HTMLElement
	{
		internal HTMLSelectElement( IElement Element, SHDocVw.InternetExplorerClass Browser ) : base( Element, Browser ) { }

		/// <summary>
		/// The handler's script, or DBNull where the element has none.
		/// </summary>
		public object onchange
		{
			get { return( Element.HasAttribute( "onchange" ) ? Element.GetAttribute( "onchange" ) : (object)DBNull.Value ); }
		}

		public object document
		{
			get { return( new HTMLDocument( Element.Owner, Browser ) ); }
		}

		/// <summary>
		/// Dispatches the event named without its leading "on", so the element's handler runs.
		/// </summary>
		public bool FireEvent( string bstrEventName, ref object pvarEventObject )
		{
			Event Fired = pvarEventObject as Event ?? new Event();
			Fired.Init( bstrEventName.StartsWith( "on" ) ? bstrEventName.Substring( 2 ) : bstrEventName, false, true );
			return( Element.Dispatch( Fired ) );
		}
	}

	public class HTMLFrameBase : HTMLElement, SHDocVw.IWebBrowser2
	{
		internal HTMLFrameBase( IElement Element, SHDocVw.InternetExplorerClass Browser ) : base( Element, Browser ) { }

		/// <summary>
		/// The document loaded from the frame's src. AngleSharp's FRAME type is not public, so the
		/// property that both frame types have is read by name.
		/// </summary>
		public object Document
		{
			get
			{
				IDocument Content = (IDocument)Element.GetType().GetProperty( "ContentDocument" ).GetValue( Element );
				return( Content == null ? null : new HTMLDocument( Content, Browser ) );
			}
		}
	}
}
