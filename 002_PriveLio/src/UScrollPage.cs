/*
 * Turns a ScrollRect into a horizontal pager. Pages are children of content, laid out left to
 * right, and content is positioned so that the chosen page's centre sits at its parent's origin.
 * Update eases content toward a destination whenever no drag is in progress. The drag handlers
 * record where a drag began and, on release, pick the closest page or a neighbour for a quick
 * flick. Every scroll change recomputes which pages overlap the scroll rect, fires appear and
 * disappear callbacks for the difference, and refreshes the dot indicators that sit in a
 * ToggleGroup beside the scroll rect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Page view implement class.
/// </summary>
[RequireComponent( typeof( ScrollRect ) )]
public class UScrollPage : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public enum INDICATOR_POSITION
    {
        TOP = 0,
        BOTTOM = 1,
    }

    /// <summary>
    /// Multiplied by Time.deltaTime to give the Lerp fraction in Update. At 10 and 60 fps, content
    /// covers about 17% of the remaining distance each frame, so it eases out rather than moving at
    /// a fixed speed.
    /// </summary>
    [Tooltip( "Swipe speed" )]
    public float transferSpeed = 10.0f;
    /// <summary>
    /// FastSwipe compares this with the drag's average speed multiplied by the current deltaTime,
    /// so in the code it acts as a distance per frame in content units.
    /// </summary>
    [Tooltip( "Movement per second for fast swipe" )]
    public float swipeMoveThreshold = 5.0f;
    /// <summary>
    /// A drag shorter than this many real seconds that ends on its starting page is tested as a
    /// flick.
    /// </summary>
    [Tooltip( "Duration sec for fast swipe" )]
    public float swipeTimeThreshold = 0.3f;
    /// <summary>
    /// ArrangePages and AddPage add this between consecutive pages, so centres are spaced by the
    /// previous page's width plus the gap.
    /// </summary>
    [Tooltip( "Gap between pages" )]
    public int pageGap = 0;
    [Tooltip( "Distance between indicators and scroll" )]
    public float indicatorFromScroll = 10.0f;
    [Tooltip( "Use indicator" )]
    public bool useIndicator;
    [Tooltip( "Indicator Position" )]
    public INDICATOR_POSITION indicatorPosition = INDICATOR_POSITION.BOTTOM;
    [Tooltip( "Gap between indicators" )]
    public float indicatorGap;
    [Tooltip( "Selected indicator" )]
    public Sprite indicatorSelected;
    [Tooltip( "Unselected indicator" )]
    public Sprite indicatorUnselected;

    /// <summary>
    /// Called from InvalidatePages with a page's index and transform when that page starts
    /// overlapping the scroll rect.
    /// </summary>
    public System.Action<int, RectTransform> onAppearPage;
    public System.Action<int, RectTransform> onDisappearPage;

    /// <summary>
    /// True between OnBeginDrag and OnEndDrag. Update leaves content alone during that time, so
    /// ScrollRect can move it with the pointer.
    /// </summary>
    private bool                    dragging = false;
    /// <summary>
    /// Holds, together with the next two fields, the content x, real time and closest page captured
    /// at drag start, for use by OnEndDrag and FastSwipe.
    /// </summary>
    private float                   downValue;
    private float                   pressTime;
    private int                     beginDragIndex;
    /// <summary>
    /// Content localPosition that Update eases toward. The CurrentIndex setter and MoveTo set it,
    /// and it is reset when no pages remain.
    /// </summary>
    private Vector3                 destination;
    /// <summary>
    /// Indices that overlapped the scroll rect at the last InvalidatePages; kept to diff against
    /// for appear and disappear events.
    /// </summary>
    private List<int>               visiblePages = new List<int>();
    /// <summary>
    /// Kept in display order; index i here is the page index used by every other member.
    /// </summary>
    private List<RectTransform>     pages = new List<RectTransform>();
    private List<Toggle>            indicators = new List<Toggle>();
    private Vector2                 indicatorSize = Vector2.zero;
    private ScrollRect              scrollRect;
    private RectTransform           content;
    private ToggleGroup             indicatorRoot;
    private RectTransform           scrollRectTF;

    public int CurrentIndex
    {
        /// <summary>
        /// Get current selected page index.
        /// </summary>
        get
        {
            // There is no position to measure until Initialize has found content, or when the
            // ScrollRect has none.
            if( content == null )
            {
                Debug.LogError( "UScrollPage.CurrentIndex : Content is null." );
                return -1;
            }

            // Recomputed from the live content position, so during a drag it follows the pointer.
            return GetClosestIndex();
        }
        /// <summary>
        /// Set current selected page index.
        /// </summary>
        set
        {
            // Out-of-range values are ignored, so MoveNext and MovePrev cannot go past either end.
            if( value < 0 || value >= pages.Count)
                return;

            var localPos = pages[value].localPosition;
            // A page's local x is measured from content's left-edge pivot. Negating it puts that
            // page's centre at the parent's origin: a page at 1020 gives content x -1020.
            localPos.x *= -1.0f;

            content.localPosition = localPos;
            // Setting destination to the same value stops Update from easing content back to the
            // old target, so the jump is instant.
            destination = content.localPosition;
        }
    }

    public int PageCount
    {
        /// <summary>
        /// Get total page count.
        /// </summary>
        get { return pages.Count; }
    }

#region MonoBehaviour
    private void Awake()
    {
        Initialize();
    }

    private void Start()
    {
        // OnEnable has already run once before Start. Because visiblePages persists, this call
        // fires events only for pages whose visibility changed since then.
        InvalidatePages();
    }

    private void OnEnable()
    {
        InvalidatePages();
        // Removed again in OnDisable, so a disabled pager fires no page callbacks and does not
        // update its dots.
        scrollRect.onValueChanged.AddListener( OnValueChanged );
    }

    private void OnDisable()
    {
        scrollRect.onValueChanged.RemoveListener( OnValueChanged );
    }

    private void Update()
    {
        if( !dragging )
        {
            content.localPosition = Vector3.Lerp( content.localPosition, destination, transferSpeed * Time.deltaTime );

            // Lerping by a fraction each frame never quite arrives, so content snaps to
            // destination once the distance is approximately zero.
            if( Mathf.Approximately( 0.0f, Vector3.Distance( content.localPosition, destination ) ) )
                content.localPosition = destination;
        }
    }
#endregion // MonoBehaviour

#region Helper
    /// <summary>
    /// scrollRect.onValueChanged callback. we can observe position or size changes.
    /// </summary>
    private void OnValueChanged( Vector2 v )
    {
        InvalidatePages();
    }
#endregion // Helper

#region Interface
    /// <summary>
    /// Add page at tail.
    /// </summary>
    public void AddPage( RectTransform page )
    {
        // The new centre goes one previous-page width plus pageGap after the last centre, the same
        // rule ArrangePages uses, and the first page sits at half the scroll rect width. Example:
        // width 800, last page centred at 400 and 600 wide, gap 20, gives 1020.
        float endPos = 0.0f;
        if( pages.Count > 0 )
        {
            var lastPage = pages[pages.Count - 1];
            endPos = lastPage.anchoredPosition.x + lastPage.sizeDelta.x + pageGap;
        }
        else
        {
            endPos = scrollRectTF.sizeDelta.x * 0.5f;
        }

        // Passing false keeps the page's local values instead of its world position; anchors and
        // pivot are then forced to the layout ArrangePages expects.
        page.SetParent( content, false );

        page.pivot = new Vector2( 0.5f, 0.5f );
        page.anchorMin = new Vector2( 0.0f, 0.5f );
        page.anchorMax = new Vector2( 0.0f, 0.5f );
        page.anchoredPosition = new Vector2( endPos, 0.0f );

        pages.Add( page );
        // Widens content so that it covers the new last page.
        InvalidateContentSize();

        if( useIndicator )
            BuildIndicator();

        // set first page.
        if( pages.Count == 1 )
            CurrentIndex = 0;
    }

    /// <summary>
    /// Remove page at index.
    /// </summary>
    public RectTransform RemovePage( int index )
    {
        // An invalid index returns null and leaves the pages unchanged.
        if( index < 0 || index >= pages.Count )
        {
            Debug.LogError( "UScrollPage.RemovePage : Out of index" );
            return null;
        }

        var removedPage = pages[index];

        pages.RemoveAt( index );
        // Visible indices after the removed page move down with their pages.
        visiblePages.Remove( index );
        for( int i = 0; i < visiblePages.Count; ++i )
            if( visiblePages[i] > index )
                --visiblePages[i];
        // The page is detached from the hierarchy and handed back; the caller decides whether to
        // destroy or reuse it.
        removedPage.SetParent( null, false );

        // Lays out the remaining pages again to close the gap, and CurrentIndex jumps to whichever
        // page is now nearest.
        ArrangePages();
        if( useIndicator )
            BuildIndicator();

        return removedPage;
    }

    /// <summary>
    /// Move to index immeadiately.
    /// </summary>
    public void MoveTo( int index )
    {
        // Only destination changes, and Update animates the move. The index must lie in
        // 0..PageCount-1 because it is not checked here.
        if( pages.Count == 0 )
            return;

        if( Mathf.Approximately(content.localPosition.x, pages[index].localPosition.x ) )
            return;

        var localPos = pages[index].localPosition;
        localPos.x *= -1.0f;
        destination = localPos;
    }

    /// <summary>
    /// Move next page.
    /// </summary>
    public void MoveNext()
    {
        // Goes through the CurrentIndex setter, so the change is an instant jump rather than an
        // eased move.
        var nextIndex = CurrentIndex + 1;
        if( nextIndex >= pages.Count )
            return;

        CurrentIndex = nextIndex;
    }

    /// <summary>
    /// Move prev page.
    /// </summary>
    public void MovePrev()
    {
        var prevIndex = CurrentIndex - 1;
        if( prevIndex < 0 )
            return;

        CurrentIndex = prevIndex;
    }
#endregion // Interface

#region IBeginDragHandler, IEndDragHandler, IDragHandler
    public void OnBeginDrag( PointerEventData eventData )
    {
        // Stops Update's easing so that it does not fight ScrollRect while the pointer drags
        // content.
        dragging = true;

        beginDragIndex = CurrentIndex;
        downValue = content.localPosition.x;
        pressTime = Time.realtimeSinceStartup;
    }

    public void OnDrag( PointerEventData eventData )
    {
    }

    public void OnEndDrag( PointerEventData eventData )
    {
        dragging = false;

        // If the closest page is the same as at drag start, the drag did not cross into another
        // page's range, and only then can a quick flick advance a page. Otherwise content snaps to
        // the new closest page.
        if( beginDragIndex == CurrentIndex )
        {
            var moveSec = Time.realtimeSinceStartup - pressTime;

            // When FastSwipe's speed test fails it sets nothing, so Update eases content back to
            // the destination it had before the drag.
            if( moveSec < swipeTimeThreshold )
                FastSwipe( moveSec );
            else
                MoveTo( CurrentIndex );
        }
        else
            MoveTo( CurrentIndex );
    }
#endregion

#region Core
    /// <summary>
    /// Initialze core data.
    /// </summary>
    private void Initialize()
    {
        // scrollRectTF.sizeDelta serves as the viewport size in every layout calculation below.
        scrollRect = gameObject.GetComponent<ScrollRect>();
        scrollRectTF = scrollRect.transform as RectTransform;

        // The dot size comes from the selected sprite's texture rect. Without that sprite it stays
        // zero and every dot lands at x 0.
        if( indicatorSelected != null )
            indicatorSize = indicatorSelected.textureRect.size;

        if( scrollRect.content == null )
        {
            Debug.LogError( "UScrollPage.Start : Content is null." );
            return;
        }

        // Disable to avoid auto moving by scrollRect.
        scrollRect.inertia = false;
        scrollRect.movementType = ScrollRect.MovementType.Unrestricted;

        // Set anchor and pivot of content.
        content = scrollRect.content;
        // With content's pivot on its left edge, child positions are measured from that edge,
        // which is what the negation in CurrentIndex relies on.
        content.pivot = new Vector2( 0.0f, 0.5f );
        content.anchorMin = new Vector2( 0.5f, 0.5f );
        content.anchorMax = new Vector2( 0.5f, 0.5f );

        // Set anchor and pivot of pages informed by initial state.
        // And save them.
        for( int i = 0; i < content.childCount; ++i )
        {
            // Children are taken in hierarchy order, which becomes page order.
            var page = content.GetChild( i ).GetComponent<RectTransform>();

            page.pivot = new Vector2( 0.5f, 0.5f );
            page.anchorMin = new Vector2( 0.0f, 0.5f );
            page.anchorMax = new Vector2( 0.0f, 0.5f );

            pages.Add( page );
        }

        // Also sets CurrentIndex to the page nearest content's current position.
        ArrangePages();

        if( useIndicator )
            BuildIndicator();
    }

    /// <summary>
    /// Arrange page positions.
    /// </summary>
    private void ArrangePages()
    {
        // Each centre sits at the running total, and then that page's full width is added.
        // Example: scroll rect 800 wide, pages 600 wide, gap 20 gives centres 400, 1020 and 1640.
        float totalWidth = scrollRectTF.sizeDelta.x * 0.5f;
        for( int i = 0; i < pages.Count; ++i )
        {
            if( i > 0 )
                totalWidth += pageGap;

            pages[i].anchoredPosition = new Vector2( totalWidth, 0.0f );

            totalWidth += pages[i].sizeDelta.x;
        }

        InvalidateContentSize();

        // Choosing the nearest page again keeps content aligned after page positions have shifted.
        CurrentIndex = GetClosestIndex();
    }

    /// <summary>
    /// Get closest index from the current position.
    /// </summary>
    private int GetClosestIndex()
    {
        // Stays -1 when there are no pages. On a tie the lower index wins, because only a strictly
        // smaller distance replaces it.
        int closest = -1;
        float dist = float.PositiveInfinity;

        for( int i = 0; i < pages.Count; ++i )
        {
            // The negated content x is the content-space point now at the parent's origin. For
            // example, content x -1000 gives 1000, which is nearest the centre at 1020, so the
            // index is 1.
            Vector3 invertPos = content.localPosition;
            invertPos.x *= -1.0f;

            var curDist = Vector3.Distance( invertPos, pages[i].localPosition );
            if( curDist < dist )
            {
                dist = curDist;
                closest = i;
            }
        }

        return closest;
    }

    /// <summary>
    /// Fast swipe
    /// </summary>
    private void FastSwipe( float movementSec )
    {
        float upValue = content.localPosition.x;
        // Average drag velocity times the current deltaTime. A drag of -120 in 0.2 s is -600 per
        // second, or about -9.6 at 60 fps, which passes the default threshold of 5.
        float movement = ( upValue - downValue ) / movementSec * Time.deltaTime;
        float movementAbs = Mathf.Abs( movement );

        if( movementAbs > swipeMoveThreshold )
        {
            // Negative movement means content was pushed left, which brings the next page in. Both
            // directions are clamped to valid indices.
            if( movement < 0.0f )
                MoveTo( Mathf.Min( pages.Count - 1, CurrentIndex + 1 ) );
            else
                MoveTo( Mathf.Max( 0, CurrentIndex - 1 ) );
        }
    }

    /// <summary>
    /// Get visible pages.
    /// </summary>
    private List<int> GetVisiblePageIndices()
    {
        var visibleIndices = new List<int>();

        // A page counts as visible when its world rectangle overlaps the scroll rect's by any
        // amount, however small.
        var srRect = GetWorldRect( scrollRectTF );
        for( int i = 0; i < pages.Count; ++i )
        {
            var rect = GetWorldRect( pages[i] );

            if( srRect.Overlaps( rect ) )
                visibleIndices.Add( i );
        }

        return visibleIndices;
    }

    private Rect GetWorldRect( RectTransform rt )
    {
        var wldVertices = new Vector3[ 4 ];
        rt.GetWorldCorners( wldVertices );
        
        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so corner 0
        // gives the x and y origin (a Rect's y is its bottom) and the corner distances give width
        // and height. Both rectangles in the overlap test are built this same way.
        var worldRect = new Rect( wldVertices[ 0 ].x            // Left
                                    , wldVertices[ 0 ].y        // Bottom
                                    , Vector3.Distance( wldVertices[ 1 ], wldVertices[ 2 ] )    // Width
                                    , Vector3.Distance( wldVertices[ 0 ], wldVertices[ 1 ] ) ); // Height

        return worldRect;
    }

    /// <summary>
    /// Calc valid size for the last page.
    /// </summary>
    private void InvalidateContentSize()
    {
        if( pages.Count > 0 )
        {
            // Content ends half a scroll rect width past the last page's centre, so the last page
            // can be centred. For example, a last centre of 1640 plus 400 gives a width of 2040.
            var utilPivotX = scrollRectTF.sizeDelta.x * 0.5f;

            float finalWidth = pages[pages.Count - 1].anchoredPosition.x + utilPivotX;
            content.sizeDelta = new Vector2( finalWidth, scrollRectTF.sizeDelta.y );
        }
        else
        {
            // With no pages, content returns to its anchor and destination follows it, so Update
            // does not ease toward a stale page position.
            content.anchoredPosition = Vector2.zero;
            content.sizeDelta = scrollRectTF.sizeDelta;

            destination = content.localPosition;
        }
    }

    /// <summary>
    /// Check this page's appear or disappear.
    /// </summary>
    private void InvalidatePages()
    {
        var visibleIndices = GetVisiblePageIndices();

        for( int i = 0; i < visibleIndices.Count; ++i )
        {
            // Indices new to the visible set fire onAppearPage; the second loop fires
            // onDisappearPage for indices that have dropped out.
            if( visiblePages.Contains( visibleIndices[i] ) )
                continue;

            // Appear
            if( onAppearPage != null )
                onAppearPage( visibleIndices[i], pages[visibleIndices[i]] );
        }

        for( int i = 0; i < visiblePages.Count; ++i )
        {
            if( visibleIndices.Contains( visiblePages[i] ) )
                continue;

            // Disappear
            if( onDisappearPage != null )
                onDisappearPage( visiblePages[i], pages[visiblePages[i]] );
        }

        // Stored only after both loops, so each call compares against the set from the previous
        // call.
        visiblePages.Clear();
        visiblePages.AddRange( visibleIndices );

        // Runs on every scroll change, so the lit dot switches as soon as another page becomes
        // nearest, even mid-drag.
        UpdateIndicator();
    }

    /// <summary>
    /// Now build indicators.
    /// </summary>
    private void BuildIndicator()
    {
        // The root is created and positioned only once; later calls only add or remove dots.
        if( indicatorRoot == null )
        {
            indicatorRoot = CreateIndicatorToggleGroup();

            // Places the row just outside the scroll rect's top or bottom edge in the shared
            // parent. For example, height 600, BOTTOM, indicatorFromScroll 10 and scroll rect y 50
            // give -300 - 10 + 50 = -260.
            float indicatorPosY = scrollRectTF.sizeDelta.y * 0.5f;
            if( indicatorPosition == INDICATOR_POSITION.TOP )
                indicatorPosY += indicatorFromScroll;
            else
            {
                indicatorPosY *= -1.0f;
                indicatorPosY -= indicatorFromScroll;
            }

            indicatorPosY += scrollRectTF.anchoredPosition.y;
            ( indicatorRoot.transform as RectTransform ).anchoredPosition = new Vector2( 0.0f, indicatorPosY );
        }

        // Adds dots, or removes them from the tail, until there is exactly one per page.
        while( indicators.Count != pages.Count )
        {
            if( pages.Count > indicators.Count )
                indicators.Add( CreateIndicatorToggle( indicatorRoot ) );
            else if( pages.Count < indicators.Count )
            {
                Destroy( indicators[indicators.Count - 1].gameObject );
                indicators.RemoveAt( indicators.Count - 1 );
            }
        }

        // The row starts at minus half its total width, so three dots of width 20 and no gap get x
        // values of -30, -10 and 10.
        float startX = ( indicators.Count * indicatorSize.x + Mathf.Max( 0, indicators.Count - 1 ) * indicatorGap ) * -0.5f;
        for( int i = 0; i < indicators.Count; ++i )
        {
            var indicatorTF = indicators[i].transform as RectTransform;
            indicatorTF.anchoredPosition = new Vector2( startX + i * ( indicatorSize.x + indicatorGap ), 0.0f );
        }
    }

    /// <summary>
    /// Update indicator sprite.
    /// </summary>
    private void UpdateIndicator()
    {
        // The getter scans all pages, so it is read once here. Only that index is turned on, and
        // an index of -1 lights no dot.
        var currentIndex = CurrentIndex;
        for( int i = 0; i < indicators.Count; ++i )
            indicators[i].isOn = ( i == currentIndex );
    }

    /// <summary>
    /// Create indicator group.
    /// </summary>
    private ToggleGroup CreateIndicatorToggleGroup()
    {
        // Created as a sibling of the scroll rect, so the dots stay outside content and do not
        // scroll with it.
        var go = new GameObject( "Indicators" );
        var rTF = go.AddComponent<RectTransform>();
        rTF.SetParent( scrollRectTF.parent, false );
        rTF.anchoredPosition = Vector2.zero;
        
        var tgg = go.AddComponent<ToggleGroup>();

        return tgg;
    }

    /// <summary>
    /// Create indicator toggle.
    /// </summary>
    private Toggle CreateIndicatorToggle( ToggleGroup tgg )
    {
        var go = new GameObject( "Indicator" );
        var rTF = go.AddComponent<RectTransform>();
        rTF.SetParent( tgg.transform, false );
        rTF.anchoredPosition = Vector2.zero;
        rTF.sizeDelta = indicatorSize;

        var bgImg = CreateToggleImage( "Background", indicatorUnselected, rTF );
        var mkImg = CreateToggleImage( "Mark", indicatorSelected, bgImg.transform as RectTransform );

        // The dots are display-only: not interactable, no transition, and the Mark image shows
        // only while the toggle is on.
        var tg = go.AddComponent<Toggle>();
        tg.interactable = false;
        tg.transition = Selectable.Transition.None;
        tg.graphic = mkImg;
        tg.group = tgg;

        return tg;
    }

    private Image CreateToggleImage( string name, Sprite sprite, RectTransform parent )
    {
        var go = new GameObject( name );
        var rTF = go.AddComponent<RectTransform>();
        rTF.SetParent( parent, false );
        rTF.anchoredPosition = Vector2.zero;
        // sprite is read without a null check, so both indicator sprites must be assigned when
        // useIndicator is on. SetNativeSize below then resizes the image to the sprite's own size.
        rTF.sizeDelta = sprite.bounds.size;

        var cr = go.AddComponent<CanvasRenderer>();
        var img = go.AddComponent<Image>();
        img.sprite = sprite;
        img.preserveAspect = true;
        img.SetNativeSize();

        return img;
    }
#endregion // Core
}
