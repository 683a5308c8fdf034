/*
 * A single-line text input field drawn with a TextMesh. It measures each character's width,
 * scrolls the visible part of the text so the cursor stays inside the field, and draws a blinking
 * "|" cursor as a separate cloned TextMesh. A Click message starts ReadKbdInputCoroutine. That
 * coroutine either opens the platform touch keyboard or, each frame, polls Input.inputString, the
 * arrow/Home/End/Delete/Tab keys and characters fed from an MUI_ScreenKeyboard owner. While
 * editing, the text is held as textBeforeCursor and textAfterCursor and pushed through SetText,
 * which only stores the value until Initialize has run on the first Update. Starting a new edit
 * closes the previous static currentInputOwner, and CloseKeyboard ends editing and resets
 * scrolling.
 */
using UnityEngine;
using System.Collections;

public class MUI_InputText : MonoBehaviour {
	public TextMesh textMesh;
	public string touchScreenKbdPlaceholderText = string.Empty;
	public bool onlySoftwareKeyboard;
	public bool emailInput;
	public bool passwordInput;
	public bool hideTouchScreenKbdInput;
	
	/// <summary>
	/// Set when this field is the input of an MUI_ScreenKeyboard. Then a press elsewhere does not
	/// close it, characters arrive through AddScreenKeyboardInput, and the touch keyboard opens
	/// only after SetAllowInputInScreenKeyboard.
	/// </summary>
	protected MUI_ScreenKeyboard screenKeyboardOwner;
	protected bool allowInputInScreenKeyboard;
	/// <summary>
	/// Characters queued by AddScreenKeyboardInput; the edit loop drains them once per frame, but
	/// only while no touch keyboard is open.
	/// </summary>
	protected string screenKeyboardInput = string.Empty;
	
	protected float cursorBlinkOnTime = 0.8f;
	protected float cursorBlinkOffTime = 0.6f;
	/// <summary>
	/// Seconds between cursor steps while an arrow key is held; the cursor is also kept visible for
	/// twice this long after a step.
	/// </summary>
	protected float scrollSpeed = 0.15f;
	
	protected string textVal = string.Empty; //aktualny tekst
	protected string textBeforeCursor = string.Empty;
	protected string textAfterCursor = string.Empty;
	
	/// <summary>
	/// Number of Update calls before Initialize runs; with 1, measuring happens on the first
	/// Update, after Start.
	/// </summary>
	protected int initializeDelay = 1;

	protected bool initialized;
	protected bool selected;
	/// <summary>
	/// Frames since the last Down or Click; Update only deselects on a press more than 3 frames
	/// after that, so the press that selected the field does not close it again.
	/// </summary>
	protected int updatesSinceClick = 0;
	
	/// <summary>
	/// Visible field width in world units, which is the unit that GetCharWidth measures in.
	/// </summary>
	protected float textMeshFieldWidth = 10;
	/// <summary>
	/// Maps a char to its measured world width; entries are added by GetCharWidth and kept for the
	/// component's lifetime.
	/// </summary>
	protected System.Collections.Hashtable dictCharWidth = new System.Collections.Hashtable();
	
	protected TouchScreenKeyboard touchKeyboard;
	protected TextMesh textMeshCursor;
	protected float cursorSize;
	/// <summary>
	/// Time at which the cursor's visibility next toggles.
	/// </summary>
	protected float cursorSetBlinkTime;
	protected float lastScrollKeyTime;
	/// <summary>
	/// World x distance of a click inside the selected field from the text origin, or -1 when none
	/// is pending; the edit loop consumes it.
	/// </summary>
	protected float setClickCursorPos = -1;
	/// <summary>
	/// Index in the full text of the first displayed character; SetText moves it to keep the cursor
	/// in view.
	/// </summary>
	protected int firstVisibleTextIndex = 0;
	/// <summary>
	/// Set on enable; a backquote typed within 0.2 s after this is dropped by the edit loop.
	/// </summary>
	protected float showTime;
	
	protected static MUI_InputText currentInputOwner;

	public string text
	{
		get
		{
			return textVal;
		}
		set
		{
			// Assigning text puts the cursor at the end.
			SetText(value, value.Length);
		}
	}
	
	public void SetIsInputOfScreenKeyboard(MUI_ScreenKeyboard owner)
	{
		screenKeyboardOwner = owner;
	}
	
	public void SetAllowInputInScreenKeyboard()
	{
		allowInputInScreenKeyboard = true;
	}
	
	public void AddScreenKeyboardInput(char c)
	{
		if(screenKeyboardOwner == null)
		{
			Debug.LogError("AddScreenKeyboardInput - only for InputOfScreenKeyboard");
		}
		
		screenKeyboardInput += c;
	}
	
	/// <summary>
	/// Click is called only when not yet selected, because on a selected field Click just records a
	/// cursor position.
	/// </summary>
	public void SetKeyboardInputActive(bool active)
	{
		if(active)
		{
			if(!selected)
			{
				Click();
			}
		}
		else
		{
			CloseKeyboard();
		}
	}
	
	void Awake ()
	{
		// The text-area component is disabled here, but Initialize still reads its W to get the
		// field width.
		MUI_setup_TextArea textArea = textMesh.gameObject.GetComponent<MUI_setup_TextArea>();
		if(textArea)
			textArea.enabled = false;
		else
			Debug.LogError("MUI_setup_TextArea required for text size");
	}
	
	void Start ()
	{
		if(textMesh.alignment != TextAlignment.Left)
		{
			Debug.LogError("textMesh - Alignment - supportowany tylko Left, inne nie mają sensu");
		}
		
		// Before Initialize has run this only stores textVal; nothing is rendered.
		SetText(textVal, textVal.Length);
	}
	
	void OnEnable()
	{
		showTime = Time.time;
	}
	
	void Update ()
	{
		if(initializeDelay > 0)
		{
			--initializeDelay;
			if(initializeDelay <= 0)
			{
				Initialize();
			}
		}
		
		if(selected)
		{
			if(MUI_Input.WasNowClickDown() 
				&& updatesSinceClick > 3
				&& screenKeyboardOwner == null) //jesli nie kliknął w ten obiekt (zaznaczył) od razu zamknij keyboard
			{
				CloseKeyboard();
			}
		}
		
		if(textMeshCursor != null)
		{
			// True for 2 * scrollSpeed after an arrow step (0.3 s with 0.15), which forces the
			// cursor on so it does not blink out while moving.
			bool scrollKeyBlink = (Time.time - lastScrollKeyTime) < (2 * scrollSpeed);
			// When the toggle time has passed, visibility flips and the next toggle is scheduled
			// 0.8 s later if now visible or 0.6 s later if hidden.
			if(Time.time - cursorSetBlinkTime > 0 || scrollKeyBlink)
			{
				textMeshCursor.gameObject.SetActive(!textMeshCursor.gameObject.activeSelf || scrollKeyBlink);
				cursorSetBlinkTime = Time.time + (textMeshCursor.gameObject.activeSelf ? cursorBlinkOnTime : cursorBlinkOffTime);
			}
		}
		++updatesSinceClick;
	}
	
	void Initialize()
	{
		if(initialized)
			return;
	
		initialized = true;
		MUI_setup_TextArea textArea = textMesh.gameObject.GetComponent<MUI_setup_TextArea>();
		if(textArea)
		{
			textMeshFieldWidth = textArea.W;
			// Multiplies W by the x scale of every ancestor, starting at the parent; the text
			// mesh's own scale is not included. Example: W 4, parent 0.5, grandparent 2 gives a
			// width of 4.
			for(Transform t = textArea.transform.parent; t; t = t.parent)
			{
				textMeshFieldWidth *= t.localScale.x;
			}
		}
		else
		{
			textMeshFieldWidth = 10;
			Debug.LogError("MUI_setup_TextArea required for text size");
		}
		SetText(textVal, textVal.Length);
	}
	
	void OnDisable()
	{
		CloseKeyboard();
	}
	
	void OnDestroy()
	{
		CloseKeyboard();
	}
	
	/// <summary>
	/// Sent by MUI_Input_Multi.CastRay when a touch begins on this collider.
	/// </summary>
	void Down()
	{
		updatesSinceClick = 0;
	}
	
	/// <summary>
	/// Searches only the direct children of go and returns the first match.
	/// </summary>
	protected MUI_Show_ScreenKeyboard GetShowKbdComponent(GameObject go)
	{
		foreach(Transform t in go.transform)
		{
			MUI_Show_ScreenKeyboard comp = t.GetComponent<MUI_Show_ScreenKeyboard>();
			if(comp != null)
				return comp;
		}
		return null;
	}
	
	/// <summary>
	/// Sent when a touch ends on the same collider it began on. On a selected field it only records
	/// where the cursor should go.
	/// </summary>
	void Click() //click
	{
		updatesSinceClick = 0;
		
		if(selected) //zaznaczanie miejsca kursora
		{
			setClickCursorPos = MUI_Input.hitPointMUI.x - textMesh.gameObject.transform.position.x;
			return;
		}
		
		// With onlySoftwareKeyboard, the click is handed to an MUI_Show_ScreenKeyboard among this
		// object's children or its parent's children; if none is found, normal editing starts.
		if(onlySoftwareKeyboard && TouchScreenKeyboard.isSupported) //klawiatura programowa
		{
			MUI_Show_ScreenKeyboard comp = GetShowKbdComponent(gameObject);
			if(comp == null && gameObject.transform.parent != null)
			{
				comp = GetShowKbdComponent(gameObject.transform.parent.gameObject);
			}
			
			if(comp != null)
			{
				comp.Click();
				return;
			}
		}
		
		// Editing starts with the cursor at the end of the text.
		StartCoroutine(ReadKbdInputCoroutine(textVal.Length));
	}
	
	/// <summary>
	/// Does nothing unless selected. Otherwise it hides the touch keyboard, removes the cursor,
	/// scrolls back to the start and re-renders.
	/// </summary>
	protected void CloseKeyboard()
	{
		if(selected)
		{
			if(touchKeyboard != null)
			{
				touchKeyboard.active = false;
				touchKeyboard = null;
			}
			
			selected = false;
			DestroyCursor();
			firstVisibleTextIndex = 0;
			SetText(textVal, textVal.Length);
		
			if(currentInputOwner == this)
				currentInputOwner = null;
		}
	}
	
	protected string GetPastedClipboardText()
	{
		return string.Empty;
	}
	
	public string GetText()
	{
		return textVal;
	}
	
	public void UpdateText()
	{
		SetText(textBeforeCursor + textAfterCursor, textBeforeCursor.Length);
	}
	
	/// <summary>
	/// Renders the part of t that fits in the field and positions the cursor. Every GetCharWidth
	/// call here overwrites textMesh.text, which is why the final assignment must come last.
	/// </summary>
	public void SetText(string t, int cursorPos) //ustaw dany tekst i cursor
	{
		textVal = t;
		
		if(!initialized)
			return;
		
		int i;
		string text = string.Empty;
		// In password mode one '*' per character is both shown and used for all width and scroll
		// measurements.
		if(passwordInput)
		{
			for(i = 0; i < textVal.Length; ++i)
				text += "*";
		}
		else
		{
			text = textVal;
		}
		
		// The cursor is clamped into 0..length for the split, so out-of-range positions do not
		// throw.
		textBeforeCursor = textVal.Substring(0, Mathf.Clamp(cursorPos, 0, textVal.Length));
		textAfterCursor = textVal.Substring(Mathf.Clamp(cursorPos, 0, textVal.Length), textVal.Length - Mathf.Clamp(cursorPos, 0, textVal.Length));

		if(firstVisibleTextIndex < 0)
		{
			firstVisibleTextIndex = 0;
		}
		else if (firstVisibleTextIndex > text.Length)
		{
			firstVisibleTextIndex = text.Length;
		}
		// When the cursor reaches or passes the left edge, the view steps back by about half a
		// field width. Example: width 10, characters 1 wide, first visible 20, cursor 19 gives
		// first visible 15, and the cursor is drawn 4 characters in.
		if(cursorPos <= firstVisibleTextIndex)
		{
			if(cursorPos > 0 && firstVisibleTextIndex > 0)
			{
				float offsetLength = 0;
				while(firstVisibleTextIndex > 0 && offsetLength < textMeshFieldWidth / 2)
				{
					--firstVisibleTextIndex;
					offsetLength += GetCharWidth(text[firstVisibleTextIndex], false);
				}
			}
			else
			{
				// A cursor at 0, or a view already at the start, shows the text from the cursor
				// position.
				firstVisibleTextIndex = cursorPos;
			}
		}
		
		// From here cursorPos is relative to the visible slice.
		cursorPos -= firstVisibleTextIndex;
		text = text.Substring(firstVisibleTextIndex);
		
		if(textMeshCursor != null)
		{
			if(cursorPos < 0)
				cursorPos = 0;
			if(cursorPos > text.Length)
				cursorPos = text.Length;
				
			float cursorOffsetX = 0;
			for(i = 0; i < cursorPos; ++i)
				cursorOffsetX += GetCharWidth(text[i], false); 
	
			// jesli tekst jest za długi to przesuwaj niewidoczny poczatek tekstu (pauza oczekiwania na wyswietlanie tekstu i wyswietl od razu niewidoczny kursor)
			while(cursorOffsetX > textMeshFieldWidth && text.Length > 0)
			{
				cursorOffsetX -= GetCharWidth(text[0], false);
				text = text.Substring(1);
				++firstVisibleTextIndex;
			}
	
			Vector3 cursorPosition = textMesh.gameObject.transform.position;
			// Shifts the cursor left by half the "|" width so the glyph is centred on the gap
			// between characters.
			cursorPosition.x += cursorOffsetX - cursorSize / 2;
			textMeshCursor.transform.position = cursorPosition;
		}
		
		// jesli tekst jest za długi to obetnij jego widoczny koniec
		for(float textWidth = GetTextWidth(text, false);
		textWidth > textMeshFieldWidth && text.Length > 0;
		textWidth -= GetCharWidth(text[text.Length - 1], false), text = text.Remove(text.Length - 1))
		{}
		// Any text on the right that exceeds the width has been trimmed by the loop above.
		textMesh.text = text;
	}
	
	/// <summary>
	/// Measures a character by rendering it alone into textMesh and reading the renderer bounds,
	/// then caches the result.
	/// </summary>
	protected float GetCharWidth(char c, bool restoreOldText)
	{
		if(dictCharWidth.ContainsKey(c))
		{
			return (float)dictCharWidth[c];
		}
		
		string tempOldText = string.Empty;
		if(restoreOldText)
			tempOldText = textMesh.text;
		
		float width;
		if(c==' ')
		{
			// A space has no visible glyph, so its width is the width of "a a" minus twice the
			// width of "a". Example: 1.3 - 2 * 0.5 = 0.3.
			textMesh.text = "a";
			float a = textMesh.GetComponent<Renderer>().bounds.size.x;
			textMesh.text = "a a";
			width = textMesh.GetComponent<Renderer>().bounds.size.x - 2 * a;
		}
		else
		{
			textMesh.text = string.Empty + c;
			width = textMesh.GetComponent<Renderer>().bounds.size.x;
		}
		
		dictCharWidth.Add(c, width);
		
		if(restoreOldText)
			textMesh.text = tempOldText;
			
		return width;
	}
	
	/// <summary>
	/// Sums the cached per-character widths; kerning between characters is not accounted for.
	/// </summary>
	protected float GetTextWidth(string txt, bool restoreOldText)
	{
		float width = 0;
		for(int i = 0; i < txt.Length; ++i)
		{
			width += GetCharWidth(txt[i], restoreOldText && i == txt.Length - 1);
		}
			
		return width;
	}
	
	protected void CreateCursor()
	{
		if(textMeshCursor != null) 
			return;
				
		// Clones the whole text GameObject, including this component, as a sibling with the same
		// scale, so the cursor's "|" uses the same font size.
		textMeshCursor = GameObject.Instantiate(textMesh.gameObject, 
														textMesh.gameObject.transform.position, 
														textMesh.gameObject.transform.rotation).GetComponent<TextMesh>();
		
		
		textMeshCursor.gameObject.name = "Cursor";
		textMeshCursor.gameObject.transform.parent = textMesh.gameObject.transform.parent; //szybciej przesuwa sie obiekt w widoku niz kazdy jego char osobno
		textMeshCursor.gameObject.transform.localScale = textMesh.gameObject.transform.localScale;
		textMeshCursor.text = "|";
		// The cursor width is measured once here; SetText uses it for centring.
		cursorSize = textMeshCursor.GetComponent<Renderer>().bounds.size.x;
		// The cursor starts hidden; Update's blink logic shows it.
		textMeshCursor.gameObject.SetActive(false);
	}
	
	protected void DestroyCursor()
	{
		if(textMeshCursor != null)
		{
			Destroy(textMeshCursor.gameObject);
			textMeshCursor = null;
		}
	}
	
	IEnumerator ReadKbdInputCoroutine(int initCursorPos)
	{
		
		// Only one field edits at a time, so the previous owner is closed first.
		if(currentInputOwner != null)
		{
			currentInputOwner.CloseKeyboard();
		}
		
		string textOrg = textVal;
		selected = true;
		currentInputOwner = this;
		
		CreateCursor();
		if(initCursorPos < 0)
			initCursorPos = 0;
		if(initCursorPos > textVal.Length)
			initCursorPos = textVal.Length;
		firstVisibleTextIndex = 0;
		SetText(textVal, textVal.Length); //po wysunieciu screenKeyboard zawartosc textbox moze byc przesunieta, trzeba ja zaktualizowac
		
		// The split is taken from the original text at the clamped start position, which is the
		// end when called from Click.
		textBeforeCursor = textOrg.Substring(0, initCursorPos);
		textAfterCursor = textOrg.Substring(initCursorPos, textOrg.Length - initCursorPos);
		
		if(screenKeyboardOwner == null || allowInputInScreenKeyboard)
		{
			if(TouchScreenKeyboard.isSupported)
			{
				
				string placeholderText = string.Empty;
				if(touchScreenKbdPlaceholderText.Length > 0 && CloudSave_GameInterface.instance != null)
				{
					placeholderText = CloudSave_GameInterface.instance.TranslateText(touchScreenKbdPlaceholderText);
				}
				
				TouchScreenKeyboard.hideInput = hideTouchScreenKbdInput;
				// Only the text before the cursor is handed to the keyboard, and it is assigned
				// again after the wait.
				touchKeyboard = TouchScreenKeyboard.Open(textBeforeCursor, emailInput ? TouchScreenKeyboardType.EmailAddress : TouchScreenKeyboardType.Default, 
					false, false, false, passwordInput, placeholderText);
				yield return new WaitForSeconds(.3f); //czekaj na pojawienie sie okna keyboard, aby wykonac to co ponizej (gdzys moze jest jakis event?)
				if(touchKeyboard != null)
					touchKeyboard.text = textBeforeCursor;
			}
		}
		
		//klawiatura ekranowa z widocznym polem - czekaj na jej zamkniecie
		if(touchKeyboard != null && !hideTouchScreenKbdInput)
		{
			// A keyboard with visible input does its own editing. Its text is applied only if it
			// finished with done, so a cancel leaves textVal unchanged.
			while(selected && touchKeyboard.active)
			{
				yield return null;
			}
			
			if(touchKeyboard != null && touchKeyboard.done)
			{
				SetText(touchKeyboard.text, touchKeyboard.text.Length);
				if(screenKeyboardOwner != null)
				{
					screenKeyboardOwner.OnInputEnter();
				}
			}
			
			CloseKeyboard();
			yield break;
		}
		
		//update pętla
		bool enterKey = false;
		// Runs once per frame until the field is deselected, Enter or Tab ends it, or the touch
		// keyboard closes.
		while(selected && !enterKey && 
			(touchKeyboard == null || touchKeyboard.active))
		{
			string strOld = textBeforeCursor;
			string textAfterCursorOld = textAfterCursor;
			
			if(touchKeyboard != null)
				textBeforeCursor = touchKeyboard.text;
			else
			{
				string newChar = string.Empty;
				if(screenKeyboardOwner != null)
				{
					newChar += screenKeyboardInput;
					screenKeyboardInput = string.Empty;
				}
				
				if(screenKeyboardOwner == null || allowInputInScreenKeyboard)
				{
					newChar += Input.inputString;
				}
				
				newChar += GetPastedClipboardText();

				foreach(char c in newChar)
				{
					if(c == '`' && Time.time - showTime < 0.2f)
					{
						continue;
					}
					
					// Backspace deletes the character before the cursor; it does nothing at the
					// start.
					if(c == "\b"[0])
					{
						if(textBeforeCursor.Length != 0)
							textBeforeCursor = textBeforeCursor.Substring(0, textBeforeCursor.Length - 1);
					}
					else
					{
						if(screenKeyboardOwner == null) // tutaj bez sensu, ale pozostawiamy dla architekstury kodu
						{
							// Enter ends editing only for a standalone field; for a
							// screen-keyboard input it is appended like any other character.
							if(c == "\n"[0] || c == "\r"[0]) //"return"
							{
								enterKey = true;
								break;
							}
						}
						
						textBeforeCursor += c;
					}
				}
				
				// A fresh press steps immediately; a held key steps again only after scrollSpeed
				// has passed since the last step.
				if(Input.GetKeyDown(KeyCode.LeftArrow) || (Input.GetKey(KeyCode.LeftArrow) && Time.time - lastScrollKeyTime > scrollSpeed)) //arrow left
				{
					lastScrollKeyTime = Time.time;
					if(textBeforeCursor.Length > 0)
					{
						textAfterCursor = textBeforeCursor.Substring(textBeforeCursor.Length-1) + textAfterCursor;
						textBeforeCursor = textBeforeCursor.Remove(textBeforeCursor.Length - 1);
					}
				}
				else if(Input.GetKeyDown(KeyCode.RightArrow) || (Input.GetKey(KeyCode.RightArrow) && Time.time - lastScrollKeyTime > scrollSpeed)) //arrow right
				{
					lastScrollKeyTime = Time.time;
					if(textAfterCursor.Length > 0)
					{
						textBeforeCursor += textAfterCursor.Substring(0, 1);
						textAfterCursor = textAfterCursor.Substring(1);
					}
				}
				else if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Home)) //strzałka w górę lub home - kursor na początek
				{
					textAfterCursor = textBeforeCursor + textAfterCursor;
					textBeforeCursor = string.Empty;
				}
				else if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.End)) //strzałka w dół lub end - kursor na koniec
				{
					textBeforeCursor = textBeforeCursor + textAfterCursor;
					textAfterCursor = string.Empty;
				}
				else if(Input.GetKeyDown(KeyCode.Delete)) //del
				{
					if(textAfterCursor.Length > 0)
						textAfterCursor = textAfterCursor.Substring(1);
				}
				else if(Input.GetKeyDown(KeyCode.Return)) //enter key
				{
					if(screenKeyboardOwner != null)
					{
						screenKeyboardOwner.OnInputEnter();
					}
				}
				else if(Input.GetKeyDown(KeyCode.Tab))
				{
					// Enter is set so that the loop ends and this field closes, and the next field
					// is activated after a short wait.
					MUI_InputText nextInputText = FindNextInputText();
					if(nextInputText != null)
					{
						yield return new WaitForSeconds(0.1f); //wait to clear selected object (yield return null; dont work on some devices)
						enterKey = true; //don't touch save
						nextInputText.SetKeyboardInputActive(true);
					}
				}
			}
			
			//ustaw kursor na dany punkt na którym kliknął
			if(setClickCursorPos >= 0)
			{
				// Walks the visible characters until the click falls in the first half of one.
				// Example: widths 1, a click at 2.3 puts the cursor at 2, while a click at 2.6
				// puts it at 3.
				float actualTextMeshTextSize = 0;
				int newCursorPos = 0;
				string textMeshVisibleText = textMesh.text;
				while(newCursorPos < textMesh.text.Length && actualTextMeshTextSize < setClickCursorPos)
				{
					float charWidth = GetCharWidth(textMesh.text[newCursorPos], false);
					if(actualTextMeshTextSize + charWidth/2 >= setClickCursorPos)
					{
						break;
					}
					actualTextMeshTextSize += charWidth;
					++newCursorPos;
				}
				setClickCursorPos = -1;
				// GetCharWidth may have overwritten the displayed text while measuring, so it is
				// restored.
				textMesh.text = textMeshVisibleText;
				
				// Converts the visible index to a full-text index and moves characters across the
				// split to match it.
				int fullCursorPos = firstVisibleTextIndex + newCursorPos;
				if(fullCursorPos > textBeforeCursor.Length)
				{
					int addToBefore = Mathf.Min(fullCursorPos - textBeforeCursor.Length, textAfterCursor.Length);
					textBeforeCursor += textAfterCursor.Substring(0, addToBefore);
					textAfterCursor = textAfterCursor.Substring(addToBefore);
					
					// Keeps the touch keyboard's text in step with the new split.
					if(touchKeyboard != null)
						touchKeyboard.text = textBeforeCursor;
				}
				else if(fullCursorPos < textBeforeCursor.Length)
				{
					textAfterCursor = textBeforeCursor.Substring(fullCursorPos) + textAfterCursor;
					textBeforeCursor = textBeforeCursor.Remove(fullCursorPos);
					
					if(touchKeyboard != null)
						touchKeyboard.text = textBeforeCursor;
				}
			}
			
			// update text
			if(textBeforeCursor != strOld || textAfterCursor != textAfterCursorOld)
			{
				SetText(textBeforeCursor + textAfterCursor, textBeforeCursor.Length);
			}
			
			yield return null; //enter key powoduje chwilowe wylaczenie klawiatury
		}
		
		// A cancelled touch keyboard reverts to the text from before editing.
		if(touchKeyboard != null && touchKeyboard.wasCanceled)
		{
			SetText(textOrg, textOrg.Length);
		}
		
		
		CloseKeyboard();
	}
	
	/// <summary>
	/// Returns the next active MUI_InputText after this one among the parent's descendants, in
	/// GetComponentsInChildren order. It wraps to the first one found before this field, and
	/// returns null when there is no other, or when there is no parent.
	/// </summary>
	protected MUI_InputText FindNextInputText()
	{
		if(!transform.parent)
			return null;
		
		Component[] comps = transform.parent.gameObject.GetComponentsInChildren(typeof(MUI_InputText));
		MUI_InputText first = null;
		bool next = false;
		MUI_InputText result = null;
		
		foreach(MUI_InputText comp in comps)
		{
			if(!comp.gameObject.activeInHierarchy)
				continue;
			if(comp == this)
			{
				next = true;
				continue;
			}
			if(next)
			{
				result = comp;
				break;
			}
			if(first == null)
				first = comp;
		}
		
		if(result == null && first != null)
			result = first;
		return result;
	}
}
