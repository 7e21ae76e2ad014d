/*
 * Rating dialog with five stars. A button sets how many are lit, then opens a feedback mail draft
 * for low ratings or the store listing for high ones. The feedback address is looked up from the
 * company name.
 */
using UnityEngine;

public class RateAs : MonoBehaviour {
	private string email = "contact@publisher03.example";
	public GameObject[] starsOn;
	public GameObject[] starsOff;

	void OnDisable(){
		// Resets the display to all five stars off whenever the object is disabled; both arrays
		// need at least five entries.
		for (int i=0; i<5;i++){
			starsOn[i].SetActive(false);
			starsOff[i].SetActive(true);
		}
	}

	void Awake () {
		email = GetEmail();
	}
	string GetEmail(){
		// Lowercased and stripped of spaces, so matching ignores case and spacing; names missing
		// from the table give an empty string.
		string company = Application.companyName.ToLower ().Replace (" ",string.Empty);
		switch (company) {
			case "dorsatix":
				company = "contact@publisher01.example";
				break;
			case "talnedex":
				company = "contact@publisher02.example";
				break;
			case "talnelor":
				company = "contact@publisher05.example";
				break;
			case "dalbevex":
				company = "contact@publisher04.example";
				break;
			case "fensazo":
				company = "contact@publisher06.example";
				break;
			case "zendevex":
				company = "contact@publisher08.example";
				break;
			case "briberio":
				company = "contact@publisher07.example";
				break;
			case "lanridor":
				company = "contact@publisher03.example";
				break;
			case "norrotec":
				company = "support@publisher09.example";
				break;
			case "fenvivo":
				company = "contact@publisher10.example";
				break;
			case "valdatix":
				company = "contact@publisher11.example";
				break;
			case "galnonor":
				company = "contact@publisher12.example";
				break;
			case "torsavia":
				company = "contact@publisher13.example";
				break;
			case "branotor":
				company = "contact@publisher14.example";
				break;
			case "ixsaro":
				company = "contact@publisher16.example";
				break;
			case "melleto":
				company = "contact@publisher15.example";
				break;
			case "calrolor":
				company = "contact@publisher18.example";
				break;
			case "torrovik":
				company = "contact@publisher19.example";
				break;
			default:
				company = string.Empty;
				break;
		}
		return company;
	}

	/// <summary>
	/// Expects n from 0 to 5: n = 3 lights stars 0 to 2 and turns 3 and 4 off.
	/// </summary>
	public void RateAsButton(int n){
		for (int i=0; i<n;i++){
			starsOn[i].SetActive(true);
			starsOff[i].SetActive(false);
		}
		for (int i=n; i<5;i++){
			starsOn[i].SetActive(false);
			starsOff[i].SetActive(true);
		}
		if (Application.companyName != "ValnoNix" && Application.companyName != "Valno Nix") {
			// Ratings below 4 open a mail draft whose subject is the product name and whose body
			// states the rating, both escaped with Uri.EscapeDataString; 4 or 5 go to the store
			// listing.
			if (n < 4) {
				Application.OpenURL ("mailto:" + GetEmail() + "?subject=" + System.Uri.EscapeDataString (Application.productName) + "&body=" + System.Uri.EscapeDataString ("I rate this game at " + n));
			} else {
				Application.OpenURL ("market://details?id=" + Application.bundleIdentifier);
			}
		} else {
			// For that company, every rating opens the Amazon Appstore listing and no mail draft
			// is offered.
			Application.OpenURL ("http://www.amazon.com/gp/mas/dl/android?p=" + Application.bundleIdentifier);
		}

	}
}
