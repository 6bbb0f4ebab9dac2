/*
 * Package-select scene. Start stretches the background to the camera bounds, scales the main panel
 * to fit inside it, then calls the virtual CustomInit. The base CustomInit picks the package group
 * for GameController.gameModeName and records it as currentPackageGroup, which GameController
 * later uses for the leaderboard total. It then splits the packages into pages of numItemPerPage,
 * sums the stars each page returns and shows that total. LevelListController replaces CustomInit
 * to list levels instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class PackageListController : MonoBehaviour {
	
	public Image imgBgr;
	public RectTransform mainPanelRT;

	public UnityEngine.UI.Extensions.HorizontalScrollSnap scrollSnap;
	public GameObject pagePrefab;	
	public PaginatorPanel paginatorPanel;

	public Text textTotalStars;
	public Text textModeName;

	public int numItemPerPage = 5;

	// Use this for initialization
	virtual protected void Start () {
		GoogleAnalyticsManager.GA ().LogScreen ("Pakage List");

		Bounds b = Utilities.OrthographicBounds ();
		imgBgr.rectTransform.offsetMax = new Vector2 (b.size.x * GameController.UIScale / 2, b.size.y * GameController.UIScale / 2);
		imgBgr.rectTransform.offsetMin = new Vector2 (-b.size.x * GameController.UIScale / 2, -b.size.y * GameController.UIScale / 2);

		float rateH = 0.945f;
		float rateW = 0.89789003f;
		// The panel is fitted to 94.5% of the background height, then reduced if that width
		// exceeds about 89.8% of the background width. For a background of 900 by 1600 and a panel
		// of 1000 by 1000: 1512 > 808.1, so the scale becomes 0.808.
		float scaleNum = imgBgr.rectTransform.rect.size.y * rateH / mainPanelRT.rect.size.y;
		if (mainPanelRT.rect.size.x * scaleNum > imgBgr.rectTransform.rect.size.x * rateW) {
			scaleNum = imgBgr.rectTransform.rect.size.x * rateW / mainPanelRT.rect.size.x;
		}

		mainPanelRT.gameObject.transform.localScale = Vector3.one * scaleNum;

		CustomInit ();
	}

	virtual protected void CustomInit() {
		textModeName.text = "Levels";

		PackageGroup packageGroup = PackageGroup.GetPackageGroup (GameController.gameModeName);
		// Read later by GameController.UpdateCurrentLevelData to total the stars of this group.
		GameController.currentPackageGroup = packageGroup;

		ArrayList pageArray = new ArrayList ();
		int numPage = packageGroup.packages.Length / numItemPerPage;
		if (packageGroup.packages.Length % numItemPerPage != 0)
			numPage++;
		paginatorPanel.AddDots (numPage);

		int totalStars = 0;
		for (int i = 0; i < numPage; i++) {
			int startP = i * numItemPerPage;
			int endP = Mathf.Min (startP + numItemPerPage, packageGroup.packages.Length);
			ArrayList packages = new ArrayList ();
			for (int j = startP; j < endP; j++) {
				packages.Add (packageGroup.packages [j]);		
			}
			GameObject pagePanel = GameObject.Instantiate (pagePrefab) as GameObject;
			// Each page's InitPage returns the stars of its packages; their sum feeds the total
			// label.
			totalStars += pagePanel.GetComponent<PackagePage>().InitPage (packages.ToArray( typeof( Package ) ) as Package[]);
			pageArray.Add(pagePanel);
		}

		// Init scroller
		scrollSnap.InitScroller(pageArray.ToArray(typeof(GameObject)) as GameObject[]);

		textTotalStars.text = totalStars.ToString ();
	}

	// Update is called once per frame
	void Update () {
	}

	public void ButtonBackToHome() {
		Application.LoadLevel ("HomeScene");
	}

}
