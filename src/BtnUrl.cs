/*
 * Button handlers that open web pages chosen by the application's company name. OpenPolicy opens a
 * privacy-policy address. It prefers the value GBNHZinit.GetUrlPolicy returns and falls back to a
 * fixed per-company table when that value is too short. OpenGameURL opens either this game's store
 * listing or the publisher's catalogue, depending on isMoreGames. Company matching is exact and
 * case-sensitive, in most checks after removing spaces.
 */
using UnityEngine;

public class BtnUrl : MonoBehaviour {
	/// <summary>
	/// True for a more-games button, which opens the publisher's catalogue; false opens this game's
	/// own listing.
	/// </summary>
	public bool isMoreGames;


	/// <summary>
	/// The address opened is whatever url holds after the optional fallback below.
	/// </summary>
	public void OpenPolicy() {
		string url = GBNHZinit.GetUrlPolicy();
		// A value shorter than ten characters is treated as absent; a nine-character value, for
		// example, is replaced when the company is in the table.
		if (url.Length<10){
			// Spaces are stripped before matching, so a name entered with spaces still finds its
			// case, but letter case must still match.
			switch (Application.companyName.Replace(" ",string.Empty)){
			case "DorsaTix":
				url ="https://publisher01.example/privacy-policy";
				break;
			case "TalneDex":
				url ="http://publisher02.example/privacy-policy";
				break;
			case "LANRIDOR":
				url ="http://publisher03.example/privacy-policy";
				break;
			case "DalbeVex":
				url ="http://publisher04.example/privacy-policy";
				break;
			case "TalneLor":
				url ="http://publisher05.example/privacy-policy";
				break;
			case "FensaZo":
				url ="http://publisher06.example/privacy-policy";
				break;
			case "BribeRio":
				url ="https://publisher07.example/privacy-policy";
				break;
			case "ZendeVex":
				url ="https://publisher08.example/privacy-policy";
				break;
			case "NorroTec":
				url ="https://publisher09.example/privacy-policy";
				break;
			case "FenviVo":
				url ="https://publisher10.example/privacy-policy";
				break;
			case "ValdaTix":
				url ="https://publisher11.example/privacy-policy";
				break;
			case "GalnoNor":
				url ="https://publisher12.example/privacy-policy";
				break;
			case "TorsaVia":
				url ="https://publisher13.example/privacy-policy";
				break;
			case "BranoTor":
				url ="https://publisher14.example/privacy-policy";
				break;
			case "MelleTo":
				url ="https://publisher15.example/privacy-policy";
				break;
			case "IxsaRo":
				url ="https://publisher16.example/privacy-policy";
				break;
			case "ValreZa":
				url ="https://publisher17.example/privacy-policy";
				break;
			case "CalroLor":
				url ="https://publisher18.example/privacy-policy";
				break;
			case "TorroVik":
				url ="https://publisher19.example/privacy-policy";
				break;
			case "CalmeVex":
				url ="https://publisher20.example/privacy-policy";
				break;
			case "EvveNor":
				url ="https://publisher21.example/privacy-policy";
				break;	
			case "QuasaTo":
				url ="https://publisher22.example/privacy-policy";
				break;
			case "MelveVan":
				url ="https://publisher23.example/privacy-policy";
				break;
			case "LannoVex":
				url ="https://publisher24.example/privacy-policy";
				break;
			case "BranoNex":
				url ="https://publisher25.example/privacy-policy";
				break;
			case "DraleVan":
				url ="https://publisher26.example/privacy-policy";
				break;
			}
		}
		// With no matching case, the short value from GetUrlPolicy is opened unchanged.
		Application.OpenURL(url);
	}

	/// <summary>
	/// Both modes read Application.companyName at click time, so the build's company setting
	/// decides where the button leads.
	/// </summary>
	public void OpenGameURL() {
		if (!isMoreGames) {
			// Compares the raw name in its two spellings, with and without a space, instead of
			// stripping spaces as the other checks do.
			if (Application.companyName != "ValnoNix" && Application.companyName != "Valno Nix") {
				// The market scheme opens this app's Android store listing, keyed by the bundle
				// identifier.
				Application.OpenURL ("market://details?id=" + Application.bundleIdentifier);
			} else {
				// For that one company, the listing is opened on the Amazon Appstore instead.
				Application.OpenURL ("http://www.amazon.com/gp/mas/dl/android?p=" + Application.bundleIdentifier);
			}
		} else {
			// Each branch maps one company to its developer page; the chain is checked top to
			// bottom and stops at the first match.
			if (Application.companyName.Replace(" ",string.Empty) == "ValnoNix") {
				// Opens an Amazon search for the publisher's brand instead of a store developer
				// page.
				Application.OpenURL("http://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Amazing%203D%20Games&node=2350149011");
			} else {
				if (Application.companyName.Replace(" ",string.Empty) == "FensaZo") {
					Application.OpenURL("https://play.google.com/store/apps/developer?id=FensaZo");
				} else {
					if (Application.companyName.Replace(" ",string.Empty) == "TalneDex") {
						Application.OpenURL("https://play.google.com/store/apps/developer?id=TalneDex");
					} else {
						if (Application.companyName.Replace(" ",string.Empty) == "DalbeVex") {
							// The developer page name here differs from the company name that
							// selects it.
							Application.OpenURL("https://play.google.com/store/apps/developer?id=Trigger%20Team");
						} else {
							if (Application.companyName.Replace(" ",string.Empty) == "LANRIDOR") {
								Application.OpenURL("https://play.google.com/store/apps/developer?id=LANRIDOR,+Llc");
							} else {
								if (Application.companyName.Replace(" ",string.Empty) == "DorsaTix") {
									Application.OpenURL("https://play.google.com/store/apps/developer?id=DorsaTix");
								} else {
									if (Application.companyName.Replace(" ",string.Empty) == "TalneLor") {
										Application.OpenURL("https://play.google.com/store/apps/developer?id=TalneLor");
									} else {
										if (Application.companyName.Replace(" ",string.Empty) == "ZendeVex") {
											Application.OpenURL("https://play.google.com/store/apps/developer?id=ZendeVex");
										} else {
											// Two company names share one developer page here.
											if (Application.companyName.Replace(" ",string.Empty) == "BribeRio" || Application.companyName.Replace(" ",string.Empty) == "ValdaBex") {
												Application.OpenURL("https://play.google.com/store/apps/developer?id=BribeRio");
											} else {
												if (Application.companyName.Replace(" ",string.Empty) == "NorroTec") {
													Application.OpenURL("https://play.google.com/store/apps/developer?id=NorroTec");
												} else {
													if (Application.companyName.Replace(" ",string.Empty) == "ValdaTix") {
														Application.OpenURL("https://play.google.com/store/apps/developer?id=Cartoon+World+Games");
													} else {
														if (Application.companyName.Replace(" ",string.Empty) == "FenviVo") {
															Application.OpenURL("https://play.google.com/store/apps/developer?id=Big%20Mad%20Games");
														} else {
															if (Application.companyName.Replace(" ",string.Empty) == "GalnoNor") {
																Application.OpenURL("https://play.google.com/store/apps/developer?id=Pixel%20Island");
															} else {
																if (Application.companyName.Replace(" ",string.Empty) == "TorsaVia") {
																	// Some pages are addressed by a numeric developer id
																	// rather than by a developer name.
																	Application.OpenURL("https://play.google.com/store/apps/dev?id=7778566107506675825");
																} else {
																	if (Application.companyName.Replace(" ",string.Empty) == "BranoTor") {
																		Application.OpenURL("https://play.google.com/store/apps/dev?id=8085854284522946035");
																	} else {
																		if (Application.companyName.Replace(" ",string.Empty) == "IxdaLix") {
																			Application.OpenURL("https://play.google.com/store/apps/developer?id=Fair+Casino+Games");
																		} else {
																			if (Application.companyName.Replace(" ",string.Empty) == "IxsaRo") {
																				Application.OpenURL("https://play.google.com/store/apps/developer?id=Wild%20Animals%20Life");
																			} else {
																				if (Application.companyName.Replace(" ",string.Empty) == "CalroLor") {
																					Application.OpenURL("https://play.google.com/store/apps/developer?id=Go%20Reality");
																				} else {
																					if (Application.companyName.Replace(" ",string.Empty) == "MelleTo") {
																						Application.OpenURL("https://play.google.com/store/apps/developer?id=Life%20Sim%20Games");
																					} else {
																						// The last check has no else, so a company that
																						// matches nothing opens no page.
																						if (Application.companyName.Replace(" ",string.Empty) == "TorroVik") {
																							Application.OpenURL("https://play.google.com/store/apps/developer?id=TorroVik");
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
