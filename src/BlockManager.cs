/*
 * Runs one tile of a grid puzzle board. A click on the tile is turned into grid coordinates and
 * passed to the manager of the current game mode. The tile's four arm pieces slide out to show a
 * link to a neighbour and slide back when the link ends, and per-side flags keep repeated calls
 * from restarting a move. The recolor methods tint all four arms with DOTween, some also retag
 * them or change the label, and most spin the tile one full turn. setNumber keeps the label text
 * and connectionCount in step.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class BlockManager : MonoBehaviour
{
    /// <summary>
    /// Block kind. The transform methods set it, and breakIce subtracts 10, so an iced kind is
    /// stored 10 above its plain kind.
    /// </summary>
    [HideInInspector]
	public int type;
    /// <summary>
    /// Grid coordinates, worked out again from the tile's anchored position on every click.
    /// </summary>
    [HideInInspector]
    public int x;
    [HideInInspector]
    public int y;
	/// <summary>
	/// The four arm children are moved and tinted together, and every recolor method reads an Image
	/// component from each of them.
	/// </summary>
	public GameObject rightBlock;
	public GameObject leftBlock;
	public GameObject upBlock;
	public GameObject downBlock;
	public Text textObject;
	/// <summary>
	/// Local distance an arm slides outward when its side is connected.
	/// </summary>
	private float animationPixel  = 40.0f;
	/// <summary>
	/// Last number given to setNumber after negatives are clamped to 0; showNumber draws it again.
	/// </summary>
	[HideInInspector]
	public int connectionCount = 1;
	/// <summary>
	/// These flags record which arms are extended, so the make and remove calls only animate sides
	/// whose state actually changes.
	/// </summary>
	private bool rightConnected  = false;
	private bool leftConnected   = false;
	private bool upConnected     = false;
	private bool downConnected   = false;
	private float makeConnectionTime = 0.2f;
	private float removeConnectionTime = 0.1f;
    public Font font_bold;

    public void Awake()
    {
        textObject = gameObject.GetComponentInChildren<Text>();
    }


    public void OnMouseDown()
    {
        // Example: anchoredPosition.x of 239.6 rounds to 240, and with a blockSize of 80 that
        // gives column 3.
        int x_grid = Mathf.RoundToInt(gameObject.GetComponent<RectTransform>().anchoredPosition.x); 
        int y_grid = Mathf.RoundToInt(gameObject.GetComponent<RectTransform>().anchoredPosition.y); 
        x = Mathf.RoundToInt(x_grid / BoardManager.blockSize);
        y = Mathf.RoundToInt(y_grid / BoardManager.blockSize);

        // Each mode follows the same rule: while Settings.isGameBusy is true the click only plays
        // the disabled-block sound, otherwise the coordinates go to that mode's manager singleton.
        // A mode not listed here ignores the click.
        if (Settings.gameMode == GameModes.Endless) {
            if (Settings.isGameBusy){
                SoundManager.instance.PlaySound("disableBlockSound");
            }else{
                EndlessManager.instance.gridClicked(x, y);
            }
        }else if (Settings.gameMode == GameModes.Level) {
            if (Settings.isGameBusy){
                SoundManager.instance.PlaySound("disableBlockSound");
            }else{
                LevelManager.instance.gridClicked(x, y);
            }
        }else if (Settings.gameMode == GameModes.Clasic) {
            if (Settings.isGameBusy){
                SoundManager.instance.PlaySound("disableBlockSound");
            }else{
                ClasicManager.instance.gridClicked(x, y);
            }
        }else if (Settings.gameMode == GameModes.BonusFifteen) {
            if (Settings.isGameBusy){
                SoundManager.instance.PlaySound("disableBlockSound");
            }else{
                BonusFifteenManager.instance.gridClicked(x, y);
            }
        }else if ( Settings.gameMode == GameModes.BonusFifteenLevel ){
            if (Settings.isGameBusy){
                SoundManager.instance.PlaySound("disableBlockSound");
            }else{
                BonusFifteenLevelManager.instance.gridClicked(x, y);
            }
        }else if ( Settings.gameMode == GameModes.MakeFifteen ){
            if (Settings.isGameBusy){
                SoundManager.instance.PlaySound("disableBlockSound");
            }else{
                MakeFifteenManager.instance.gridClicked(x, y);
            }
        }else if ( Settings.gameMode == GameModes.MakeFifteenLevel ){
            if (Settings.isGameBusy){
                SoundManager.instance.PlaySound("disableBlockSound");
            }else{
                MakeFifteenLevelManager.instance.gridClicked(x, y);
            }
        }
	}

    /// <summary>
    /// A true flag extends its arm only if it is not already out, and a false flag leaves that arm
    /// as it is rather than pulling it back. Arms move in 0.2s with an ease-out, and z stays at 1.
    /// </summary>
    public void makeConnection(bool up, bool right, bool down, bool left) {
        if (right && !rightConnected) {
            rightConnected = true;
            rightBlock.transform.DOLocalMove(new Vector3(0 + animationPixel, 0, 1), makeConnectionTime).SetEase(Ease.OutQuad);
		}
		if (left && !leftConnected) {
            leftConnected = true;
            leftBlock.transform.DOLocalMove(new Vector3(0 - animationPixel, 0, 1), makeConnectionTime).SetEase(Ease.OutQuad);
		}
		if (up && !upConnected) {
            upConnected = true;
            upBlock.transform.DOLocalMove(new Vector3(0, 0 + animationPixel, 1), makeConnectionTime).SetEase(Ease.OutQuad);
		}
		if (down && !downConnected) {
            downConnected = true;
            downBlock.transform.DOLocalMove(new Vector3(0, 0 - animationPixel, 1), makeConnectionTime).SetEase(Ease.OutQuad);
		}
	}
	
	/// <summary>
	/// Pulls back all four arms.
	/// </summary>
	public void removeConnection() {
		removeConnection (true, true, true, true);
	}

	/// <summary>
	/// Returns each chosen arm that is currently extended to its rest spot (0,0,1) in 0.1s with an
	/// ease-in.
	/// </summary>
	public void removeConnection(bool up, bool right, bool down, bool left) {
		if (right && rightConnected) {
            rightConnected = false;
            rightBlock.transform.DOLocalMove(new Vector3(0, 0, 1), removeConnectionTime).SetEase(Ease.InQuad);
		}
		if (left && leftConnected) {
            leftConnected = false;
            leftBlock.transform.DOLocalMove(new Vector3(0, 0, 1), removeConnectionTime).SetEase(Ease.InQuad);
		}
		if (up && upConnected) {
            upConnected = false;
            upBlock.transform.DOLocalMove(new Vector3(0, 0, 1), removeConnectionTime).SetEase(Ease.InQuad);
		}
		if (down && downConnected) {
            downConnected = false;
            downBlock.transform.DOLocalMove(new Vector3(0, 0, 1), removeConnectionTime).SetEase(Ease.InQuad);
		}
	}

    /// <summary>
    /// Negative values become 0, and a 1 is shown as blank unless showOne is set. For example,
    /// setNumber(-3) shows "0" and stores 0, while setNumber(1) shows nothing but still stores 1.
    /// </summary>
    public void setNumber(int number, bool showOne = false){
        if (number < 0)number = 0;
        if (number == 1 && !showOne)
            gameObject.GetComponentInChildren<Text>().text = string.Empty;
        else
            gameObject.GetComponentInChildren<Text>().text = number.ToString();

        connectionCount = number;
	}

    public void showNumber(){
        setNumber(connectionCount);
	}

    public void setType(int type){
        this.type = type;
    }
    /// <summary>
    /// Any type outside 1 to 4 keeps the block1Color default. FastBeyond360 makes the 0 to 360
    /// rotation animate a full turn over 0.6s instead of counting as no change.
    /// </summary>
    public void transformTo(int type){
        this.type = type;
        Color color = Settings.block1Color;

        if (type == 1) color = Settings.block1Color;
        else if (type == 2) color = Settings.block2Color;
        else if (type == 3) color = Settings.block3Color;
        else if (type == 4) color = Settings.block4Color;

        rightBlock.GetComponent<Image>().DOColor(color, 0.6f);
        leftBlock.GetComponent<Image>().DOColor(color, 0.6f);
        upBlock.GetComponent<Image>().DOColor(color, 0.6f);
        downBlock.GetComponent<Image>().DOColor(color, 0.6f);
        transform.DORotate(new Vector3(0,0,360), 0.6f, RotateMode.FastBeyond360);
    }

    /// <summary>
    /// Takes the color from the theme's "M" group for this type and tags every arm "M" plus the
    /// type, so type 3 gives "M3". The color and spin take 0.3s.
    /// </summary>
    public void makeFiftenTransTo(int type){
        this.type = type;
        Color32 color = ThemeManager.GetThemeColor("M",type);

        rightBlock.GetComponent<Image>().DOColor(color, 0.3f);
        leftBlock.GetComponent<Image>().DOColor(color, 0.3f);
        upBlock.GetComponent<Image>().DOColor(color, 0.3f);
        downBlock.GetComponent<Image>().DOColor(color, 0.3f);
        rightBlock.tag = "M"+type;
        leftBlock.tag = "M"+type;
        upBlock.tag = "M"+type;
        downBlock.tag = "M"+type;
        transform.DORotate(new Vector3(0,0,360), 0.3f, RotateMode.FastBeyond360);
    }

    /// <summary>
    /// Sets type 4 and tints the arms with the theme's B4 color, not the Settings color that
    /// transformTo uses, then spins over 0.6s.
    /// </summary>
    public void transType4(){
        type = 4;
        Color32 color = ThemeManager.theme.B4;
     


        rightBlock.GetComponent<Image>().DOColor(color, 0.6f);
        leftBlock.GetComponent<Image>().DOColor(color, 0.6f);
        upBlock.GetComponent<Image>().DOColor(color, 0.6f);
        downBlock.GetComponent<Image>().DOColor(color, 0.6f);
        transform.DORotate(new Vector3(0,0,360), 0.6f, RotateMode.FastBeyond360);
    }
    /// <summary>
    /// Tints and tags the arms B5 and fades the label to near-opaque white in the bold font. Any
    /// exception in that block is caught and dropped, so the spin still runs.
    /// </summary>
    public void transType5(){
        type = 5;
        Color32 color = ThemeManager.theme.B5;
        try {
            rightBlock.GetComponent<Image>().DOColor(color, 0.3f);
            leftBlock.GetComponent<Image>().DOColor(color, 0.3f);
            upBlock.GetComponent<Image>().DOColor(color, 0.3f);
            downBlock.GetComponent<Image>().DOColor(color, 0.3f);
            rightBlock.tag = "B5";
            leftBlock.tag = "B5";
            upBlock.tag = "B5";
            downBlock.tag = "B5";
            gameObject.GetComponentInChildren<Text>().DOColor(new Color32(255,255,255,230), 0.3f);

            gameObject.GetComponentInChildren<Text>().font = font_bold;
        }catch (Exception) { 
        }
        transform.DORotate(new Vector3(0,0,360), 0.3f, RotateMode.FastBeyond360);
    }
 
    /// <summary>
    /// Same tint and B5 tag as transType5, but with a duration from the caller. It clears the label
    /// and does not change type or spin the tile.
    /// </summary>
    public void changeColorType5(float time){
        Color32 color = ThemeManager.theme.B5;
        try {
            rightBlock.GetComponent<Image>().DOColor(color, time);
            leftBlock.GetComponent<Image>().DOColor(color, time);
            upBlock.GetComponent<Image>().DOColor(color, time);
            downBlock.GetComponent<Image>().DOColor(color, time);
            rightBlock.tag = "B5";
            leftBlock.tag = "B5";
            upBlock.tag = "B5";
            downBlock.tag = "B5";
            gameObject.GetComponentInChildren<Text>().text = string.Empty;
        }catch (Exception) { 
        }
    }
    /// <summary>
    /// Tints and tags the arms M6 over the given duration and clears the label. Type is left
    /// unchanged and the tile does not spin.
    /// </summary>
    public void bonusFifteenTrans(float time){
        Color32 color = ThemeManager.theme.M6;
        try {
            rightBlock.GetComponent<Image>().DOColor(color, time);
            leftBlock.GetComponent<Image>().DOColor(color, time);
            upBlock.GetComponent<Image>().DOColor(color, time);
            downBlock.GetComponent<Image>().DOColor(color, time);
           
            rightBlock.tag = "M6";
            leftBlock.tag = "M6";
            upBlock.tag = "M6";
            downBlock.tag = "M6";
            gameObject.GetComponentInChildren<Text>().text = string.Empty;
        }catch (Exception) { 
        }
    }

    /// <summary>
    /// Drops the iced offset, so 13 becomes 3, and hides the child object named "iced".
    /// </summary>
    public void breakIce(){
        type -= 10;
        transform.Find("iced").gameObject.SetActive(false);
    }

    /// <summary>
    /// The grey level falls by 20 per type step above 5 and never goes below 120. Type 5 gives 210,
    /// type 7 gives 170, and type 10 would give 110, which is raised to 120.
    /// </summary>
    public void transType(int type){
        this.type = type;
        int c = 210 - (type-5)*20;
        c = Mathf.Max(120,c);
        Color32 color = new Color32((byte)c, (byte)c, (byte)c, 255);
        rightBlock.GetComponent<Image>().DOColor(color, 0.6f);
        leftBlock.GetComponent<Image>().DOColor(color, 0.6f);
        upBlock.GetComponent<Image>().DOColor(color, 0.6f);
        downBlock.GetComponent<Image>().DOColor(color, 0.6f);
        transform.DORotate(new Vector3(0,0,360), 0.6f, RotateMode.FastBeyond360);
    }

    /// <summary>
    /// The blink target is the block's theme color moved 20% toward theme A2. Each arm ping-pongs
    /// between the two over 1s per leg with an exponential ease-in. The "blink" tag lets the tweens
    /// be found by that tag, and the completion callback puts the base color back.
    /// </summary>
    public void blinkColor(){  
        Color32 color = new Color32();
        Color32 originalColor = new Color32();
        
        if (type == 1){
            color = Color.Lerp(ThemeManager.theme.B1, ThemeManager.theme.A2, 0.2f);
            originalColor = ThemeManager.theme.B1;
        }else if (type == 2){
            color = Color.Lerp(ThemeManager.theme.B2, ThemeManager.theme.A2, 0.2f);
            originalColor = ThemeManager.theme.B2;
        }else if (type == 3){
            color = Color.Lerp(ThemeManager.theme.B3, ThemeManager.theme.A2, 0.2f);
            originalColor = ThemeManager.theme.B3;
        }else if (type == 4){ 
            color = Color.Lerp(ThemeManager.theme.B4, ThemeManager.theme.A2, 0.2f);
            originalColor = ThemeManager.theme.B4;
        }

        LeanTween.color(rightBlock.GetComponent<RectTransform>(), color, 1.0f).setTag("blink").setOnComplete( (object complete) => { 
            rightBlock.GetComponent<Image>().color = originalColor;
        } ).setEase(LeanTweenType.easeInExpo).setLoopPingPong();
        LeanTween.color(leftBlock.GetComponent<RectTransform>(), color, 1.0f).setTag("blink").setOnComplete( (object complete) => { 
            leftBlock.GetComponent<Image>().color = originalColor;
        } ).setEase(LeanTweenType.easeInExpo).setLoopPingPong();
        LeanTween.color(upBlock.GetComponent<RectTransform>(), color, 1.0f).setTag("blink").setOnComplete( (object complete) => { 
            upBlock.GetComponent<Image>().color = originalColor;
        } ).setEase(LeanTweenType.easeInExpo).setLoopPingPong();
        LeanTween.color(downBlock.GetComponent<RectTransform>(), color, 1.0f).setTag("blink").setOnComplete( (object complete) => { 
            downBlock.GetComponent<Image>().color = originalColor;
        } ).setEase(LeanTweenType.easeInExpo).setLoopPingPong();
    }

    /// <summary>
    /// Sets one fixed color on all four arms at once, with no tween, and does not touch the blink
    /// tweens.
    /// </summary>
    public void unblinkColor(){
        rightBlock.GetComponent<Image>().color = new Color(355,133,241,255);
        leftBlock.GetComponent<Image>().color = new Color(355,133,241,255);
        upBlock.GetComponent<Image>().color = new Color(355,133,241,255);
        downBlock.GetComponent<Image>().color = new Color(355,133,241,255);  
    }
}
