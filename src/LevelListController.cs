/*
 * Reuses PackageListController's Start, which handles the scaling and then calls CustomInit, but
 * overrides CustomInit so that the pages list the levels of GameController.currentPackage instead
 * of packages.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelListController : PackageListController {

	public static string packName;

	public Text textPackName;

	protected override void Start() {
		GoogleAnalyticsManager.GA ().LogScreen ("Level List");

		Application.targetFrameRate=-1;
		textPackName.text = GameController.currentPackage.displayName;
		// The label is set first; base.Start does the scaling and then calls the CustomInit
		// override below.
		base.Start ();
	}

	override protected void CustomInit() {
		int numLevel = GameController.currentPackage.levels.Length;
		ArrayList pageArray = new ArrayList ();
		// Integer division rounded up: 12 levels at 5 per page give 2 full pages plus 1 partial,
		// so 3 pages.
		int numPage = numLevel / numItemPerPage;
		if (numLevel % numItemPerPage != 0)
			numPage++;
		paginatorPanel.AddDots (numPage);

		// The locked state carries across pages. It starts locked if the package is not unlocked,
		// and each InitPage returns the state to use for the next page.
		bool showingLockedPages = !GameData.getSharedGamedata().CheckPackageUnlocked(GameController.currentPackage);
		for (int i = 0; i < numPage; i++) {
			int startL = i * numItemPerPage;
			int endL = Mathf.Min (startL + numItemPerPage, numLevel);
			List<Level> levels = new List<Level> ();
			for (int j = startL; j < endL; j++) {
				levels.Add (GameController.currentPackage.levels [j]);		
			}
			GameObject pagePanel = GameObject.Instantiate (pagePrefab) as GameObject;
			showingLockedPages = pagePanel.GetComponent<LevelPage>().InitPage (levels.ToArray(), 
				i*numItemPerPage, showingLockedPages);
			pageArray.Add(pagePanel);
		}

		// Init scroller
		scrollSnap.InitScroller(pageArray.ToArray(typeof(GameObject)) as GameObject[]);
	}

	// Update is called once per frame
	void Update () {
	}

	public void BackToPackageList() {
		Application.LoadLevel ("PackageScene");
	}
}
