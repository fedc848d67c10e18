using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.FlexGrid.Util;

namespace C1.Win.FlexGrid.Util.Styles
{
	/// <summary>
	/// Represents a visual style defined in a <see cref="StyleContext"/> instance.
	/// A style can be applied to various components, such as <see cref="Selection"/> and <see cref="Tree"/>,
	///  to achieve a cohesive look. 
	/// Styles are rendered using the Render method, which controls the drawing of the style on a <see cref="Graphics"/> object.
	/// </summary>
	/// <remarks>
	/// The Style class enables consistent theming across components by managing visual properties 
	/// such as background color, borders, foreground color, and alignment.
	/// </remarks>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class Style
	{
		#region Fields

		internal StyleContext	_context;
		internal string			_name;
		internal Style			_parent;
		internal Hashtable		_atts;
		private bool			_drawBackImage;

		#endregion

		#region Constructors

		#region Style(name)

		/// <summary>
		/// The context is still unset here, so CheckNameExistance skips its lookup and no attribute
		/// table is created; SetContext later runs the real name check and creates the table.
		/// </summary>
		internal Style( string name )
		{
			CheckNameLength( name );
			CheckNameExistance( _context, name );
			_name = name;
		}

		#endregion

		#region Style(context, parent) | Style(context, name, parent)

		/// <summary>
		/// Unnamed constructor used by DeepClone and Clone; the copy's name stays null, so it is
		/// never registered under a name.
		/// </summary>
		private Style( StyleContext context, Style parent )
		{
			CheckContext( context );
			CheckParent( context, parent );
			InitStyle( context, parent );
		}

		internal Style( StyleContext context, string name, Style parent )
		{
			CheckContext( context );
			CheckNameLength( name );
			CheckNameExistance( context, name );
			CheckParent( context, parent );
			InitStyle( context, parent );
			_name = name;
		}

		#endregion

		#region InitStyle()

		private void InitStyle( StyleContext context, Style parent )
		{
			_context = context;
			_parent = parent;
			_atts = new Hashtable();
		}

		#endregion

		#region CheckContext()

		private void CheckContext( StyleContext context )
		{
			if ( context == null )
			{
				throw new ArgumentException( "Invalid style context (null)." );
			}
		}

		#endregion

		#region CheckNameLength()

		private void CheckNameLength( string name )
		{
			if ( string.IsNullOrEmpty( name ) )
			{
				throw new ArgumentException( "Invalid style name (null or empty)." );
			}
		}

		#endregion

		#region CheckNameExistance()

		private void CheckNameExistance( StyleContext context, string name )
		{
			if ( context != null && context.HasStyle( name ) )
			{
				throw new ArgumentException( "Style is already defined.", name );
			}
		}

		#endregion

		#region CheckParent()

		private void CheckParent( StyleContext context, Style parent )
		{
			if ( parent != null && parent.GetContext() != context )
			{
				throw new ArgumentException( "Invalid parent style (null or different context)." );
			}
		}

		#endregion

		#endregion

		#region DeepClone

		/// <summary>
		/// Creates a new object that is a copy of the current instance
		/// with its own attribute table.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public Style DeepClone()
		{
			// The copy keeps the same context and parent but gets a fresh table, filled by
			// MergeWith, which also raises a change notification.
			Style s = new Style( _context, _parent );
			s.MergeWith( this );
			return s;
		}

		#endregion

		#region GetAttributeHashTable

		/// <summary>
		/// Retrieves the attribute hash-table defined for the style.
		/// </summary>
		/// <remarks>
		/// This method allows developers to access style properties that are not exposed by the style object.
		/// </remarks>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public Hashtable GetAttributeHashTable()
		{
			return _atts;
		}

		#endregion

		#region GetContext

		/// <summary>
		/// Gets the context to which the style is attached.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public StyleContext GetContext()
		{
			return _context;
		}

		/// <summary>
		/// InitStyle replaces _atts with an empty table, so any attributes set before attaching to
		/// a context are discarded.
		/// </summary>
		internal void SetContext( StyleContext context )
		{
			CheckContext( context );
			CheckNameExistance( context, _name );
			CheckParent( context, _parent );
			_context = context;
			InitStyle( _context, _parent );
		}

		#endregion

		#region GetName

		/// <summary>
		/// Gets the style name.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public string GetName()
		{
			return _name;
		}

		#endregion

		#region GetParent

		/// <summary>
		/// Gets the parent style.
		/// </summary>
		/// <remarks>
		/// A style instance inherits values for all its attributes from its parent.
		/// </remarks>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public Style GetParent()
		{
			return _parent;
		}

		#endregion

		#region SetName

		internal bool SetName( string newName )
		{
			// The context does the renaming and reports through the return value whether it
			// succeeded.
			return _context.RenameStyle( this, newName );
		}

		#endregion

		#region SetParent

		/// <summary>
		/// Defines a parent style.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public Style SetParent( Style parent, bool notify )
		{
			// A parent that would create a cycle is ignored without an error, but the change
			// notification still fires when requested.
			if ( IsValidParent( parent ) )
			{
				_parent = parent;
			}
			if ( notify )
			{
				_context.NotifyChange( this );
			}
			return this;
		}

		internal Style SetParent( Style parent )
		{
			return SetParent( parent, true );
		}

		#endregion

		#region Clone

		/// <summary>
		/// The clone shares this style's Hashtable, so an attribute set on either one shows up on
		/// both.
		/// </summary>
		internal Style Clone()
		{
			// do not call DeepClone() (for compatibility - see Sort() method)
			return new Style( _context, _parent ) { _atts = _atts };
		}

		#endregion

		#region IsValidParent

		internal bool IsValidParent( Style parent )
		{
			if ( parent == null )
			{
				return true;
			}
			// Walks up from the proposed parent; finding this style means the chain would loop and
			// GetAttribute would recurse forever.
			for ( Style p = parent; p != null; p = p.GetParent() )
			{
				if ( p == this )
				{
					return false;
				}
			}
			return true;
		}
		#endregion

		#region SetAttribute

		/// <summary>
		/// Sets a style attribute.
		/// <para>For a list of supported attributes see <see cref="C1.Win.FlexGrid.CellStyle"/> and <see cref="C1.Win.FlexGrid.TreeStyle"/> enumerations.</para>
		/// </summary>
		/// <param name="name">Attribute name.</param>
		/// <param name="attVal">Attribute value.</param>
		public void SetAttribute( string name, object attVal )
		{
			// The base style adds a first value even when it equals the missing (null) entry, so
			// the key becomes defined and HasAttribute reports it.
			if ( ( _context.GetBaseStyle() == this ) && !_atts.Contains( name ) )
			{
				_atts.Add( name, attVal );
				_context.NotifyChange( this );
				return;
			}
			// Equal values skip the notification. A null for an absent key is not stored at all.
			if ( object.Equals( attVal, _atts[ name ] ) )
			{
				return;
			}
			_atts[ name ] = attVal;
			_context.NotifyChange( this );
		}

		#endregion

		#region GetAttribute

		/// <summary>
		/// Gets a style attribute.
		/// <para>For a list of supported attributes see <see cref="C1.Win.FlexGrid.CellStyle"/> and <see cref="C1.Win.FlexGrid.TreeStyle"/> enumerations.</para>
		/// </summary>
		/// <param name="name">Attribute name.</param>
		/// <returns>
		/// Returns an attribute value.
		/// An attribute is inherited from a parent style if it is not defined in the style itself.
		/// </returns>
		public object GetAttribute( string name )
		{
			// A stored null counts as undefined, so lookup goes on to the parent chain.
			object v = _atts[ name ];
			if ( v != null )
			{
				return v;
			}
			else if ( _parent != null )
			{
				return _parent.GetAttribute( name );
			}
			else if ( ( name == "Font" ) && !_context._baseStyle.HasAttribute( "Font" ) )
			{
				return _context.DefaultFont;
			}
			return _context._baseStyle._atts[ name ];
		}

		#endregion

		#region HasAttribute

		/// <summary>
		/// Gets a value indicating whether the specified attribute <paramref name="name"/> is defined in the style.
		/// </summary>
		/// <param name="name">Attribute name.</param>
		/// <returns>
		/// Returns <b>true</b> if the specified attribute is defined in the style, <b>false</b> otherwise.
		/// </returns>
		public bool HasAttribute( string name )
		{
			return _atts.Contains( name );
		}

		internal bool HasAttribute( string name, bool checkParent )
		{
			if ( _atts.Contains( name ) )
			{
				return true;
			}
			// Checks this style first, then each ancestor in turn when checkParent is set.
			return ( checkParent && ( _parent != null ) && _parent.HasAttribute( name, true ) );
		}

		#endregion

		#region RemoveAttribute

		/// <summary>
		/// Removes the defined attribute from the style.
		/// </summary>
		/// <param name="name">Attribute name.</param>
		internal void RemoveAttribute( string name )
		{
			// Notifies even when the name was not defined.
			_atts.Remove( name );
			_context.NotifyChange( this );
		}
		#endregion

		#region Clear

		/// <summary>
		/// Clears the style.
		/// </summary>
		public void Clear()
		{
			_atts.Clear();
			_context.NotifyChange( this );
		}

		#endregion

		#region IsEmpty

		internal bool IsEmpty()
		{
			return ( _atts.Count == 0 );
		}

		#endregion

		#region GetAttributes

		internal ICollection GetAttributes()
		{
			return _atts.Keys;
		}

		#endregion

		#region MergeWith

		/// <summary>
		/// Overwrites keys present in src and keeps all others; values src only inherits from its
		/// parent are not copied.
		/// </summary>
		internal void MergeWith( Style src )
		{
			foreach ( var key in src._atts.Keys )
			{
				_atts[ key ] = src._atts[ key ];
			}
			_context.NotifyChange( this );
		}
		#endregion

		#region D R A W I N G   M E T H O D S #region

		#region Render

		internal void Render( Graphics g, Rectangle rc, string str, string search, int startSearchIndex, Image img, RenderFlags flags, Sparkline sparkline, bool drawTopEdge = false)
		{
			_context.Render( this, g, rc, str, search, startSearchIndex, img, flags, sparkline, drawTopEdge );
		}

		/// <summary>
		/// These overloads pass no search text, a search start of -1, no sparkline and no top edge.
		/// </summary>
		internal void Render( Graphics g, Rectangle rc, string str, Image img, RenderFlags flags )
		{
			Render( g, rc, str, null, -1, img, flags, null, false );
		}

		internal void Render( Graphics g, Rectangle rc, string str, Image img )
		{
			Render( g, rc, str, null, -1, img, RenderFlags.All, null, false );
		}

		internal void Render( Graphics g, Rectangle rc, string str )
		{
			Render( g, rc, str, null, -1, null, RenderFlags.All, null, false );
		}

		internal void Render( Graphics g, Rectangle rc, Image img )
		{
			Render( g, rc, null, null, -1, img, RenderFlags.All, null, false );
		}

		internal void RenderContent( Graphics g, Rectangle rc, string str, Image img )
		{
			_context.RenderContent( this, g, rc, str, null, -1, img );
		}

		#endregion

		#region GetWidth/Height

		internal int GetWidth( Graphics g, bool forceGDIP, string str, Image img )
		{
			return _context.GetWidth( this, g, forceGDIP, str, img );
		}

		internal int GetWidth( Graphics g, string str, Image img )
		{
			return _context.GetWidth( this, g, false, str, img );
		}

		internal int GetWidth( Graphics g, string str )
		{
			return _context.GetWidth( this, g, false, str, null );
		}

		internal int GetWidth( Graphics g, Image img )
		{
			return _context.GetWidth( this, g, false, null, img );
		}

		internal int GetHeight( Graphics g, bool forceGDIP, int wid, string str, Image img )
		{
			return _context.GetHeight( this, g, forceGDIP, wid, str, img );
		}

		internal int GetHeight( Graphics g, int wid, string str, Image img )
		{
			return _context.GetHeight( this, g, false, wid, str, img );
		}

		internal int GetHeight( Graphics g, int wid, string str )
		{
			return _context.GetHeight( this, g, false, wid, str, null );
		}

		internal int GetHeight( Graphics g, int wid, Image img )
		{
			return _context.GetHeight( this, g, false, wid, null, img );
		}

		#endregion

		#region GetRectangle

		internal Rectangle GetContentRectangle( Rectangle r )
		{
			return _context.GetContentRectangle( this, r );
		}

		internal Rectangle GetImageRectangle( Rectangle r, Image img )
		{
			return _context.GetImageRectangle( this, r, img );
		}

		internal Rectangle GetTextRectangle( Rectangle r, Image img )
		{
			return _context.GetTextRectangle( this, r, img );
		}

		internal StringFormat GetStringFormat()
		{
			// The returned object is the context's shared _format, reset for this style; a later
			// call for another style changes the same instance.
			_context.UpdateStringFormat( this, string.Empty, false );
			return _context._format;
		}

		#endregion

		#endregion

		#region Miscellaneous

		internal static bool FontEquals( Font font, Font other )
		{
			// The static Equals returns true when both are null and false when only one is.
			return Equals( font, other );
		}

		#endregion        

        internal bool DrawBackImage
        {
			get { return _drawBackImage; }
			set { _drawBackImage = value; }
        }
    }
}
