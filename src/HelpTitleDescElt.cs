using UnityEngine;
using UnityEngine.UI;
using JDict;

public class HelpTitleDescElt
	: HelpElt
{
	// -------------------------------------
	// inner var

	Text			textTitle;

	bool			onMultiTextMerge		= false;	// 빈공간 한줄을 띄우기 위한 변수
														// 설정된 도움말에 멀티텍스트가 있으면 다음 텍스트와 구분자를 한줄을 띄움
														// 단 마지막 텍스트는 한줄을 띄우지 않는다.

	// -------------------------------------
	protected override void
	Awake()
	{
		base.Awake();
		
		Smart.BeginSearch( this );		//Smart_____

		textTitle		= Smart.CHILD<Text>( "Text" );
		textTitle.text = string.Empty;
	}

	public override void
	SetInfo( JDictHelpInfo info )
	{
		// Each call appends to the text built so far, so one element can gather several help
		// entries.
		if ( textTitle.text.Length > 0 )
		{
			textTitle.text += "\n";
		}

		// A multi-text entry before this one leaves one blank line between them.
		if ( onMultiTextMerge )
		{
			textTitle.text += "\n";
		}
		
		textTitle.text	+= STR.Get( info.m_strDesc );
		textTitle.rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, textTitle.preferredHeight );
		textTitle.rectTransform.anchoredPosition = new Vector2( 0, -24 );

		// 24 units above the text from the offset plus 24 below, giving 48 of padding.
		rtThis.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, textTitle.preferredHeight + 48 );

		onMultiTextMerge	= ( info.eltType == EHelpEltType.eMultiText );
	}
}
