using UnityEngine;

public class StartGamePopupOpener : PopupOpener {

    public int starsObtained = 0;

    /// <summary>
    /// The popup starts at zero scale and is parented with worldPositionStays false, so it takes
    /// canvas-local layout. The stars are set only after Open.
    /// </summary>
    public override void OpenPopup()
    {
        //Create the popup
        GameObject popup = Instantiate(popupPrefab);
        popup.SetActive(true);
        popup.transform.localScale = Vector3.zero;

        //Move it to the canvas
        popup.transform.SetParent(m_canvas.transform, false);

        //Open it
        StartGamePopup sgp = popup.GetComponent<StartGamePopup>();

        sgp.Open();

        //Set the message
        sgp.SetAchievedStars(starsObtained);
    }
}
