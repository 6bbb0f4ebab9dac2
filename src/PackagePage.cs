/*
 * Builds one button per package inside the layout panels and sends each click either to the level
 * scene or to a locked-package popup. InitPage picks the unlocked or locked prefab for each
 * package, fills in the star and name text, and wires the click to ShowPackage. It returns the
 * stars summed over unlocked packages only. ShowPackage checks the unlock state again at click
 * time. It then either stores the package in GameController.currentPackage and loads LevelScene,
 * or shows a popup that names the package before it in GameController.currentPackageGroup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackagePage : MonoBehaviour
{
	public GameObject[] layoutPanels;
	public Button buttonPackagePrefab;
	public Button buttonPackageLockedPrefab;
	public Canvas canvasPackageLocked;
	
	/// <summary>
	/// layoutPanels needs at least packages.Length entries, because panel i hosts the button for
	/// package i.
	/// </summary>
	public int InitPage(Package[] packages)
	{
		int totalStar = 0;
		for (int i = 0; i < packages.Length; i++) 
		{
			Package pkg = packages[i];
			bool isPackageUnlocked = GameData.getSharedGamedata().CheckPackageUnlocked(pkg);
			if (Constant.RUN_TEST)
				isPackageUnlocked = true;
			
			//Create Button
			Button buttonPrefab = (isPackageUnlocked)? buttonPackagePrefab: buttonPackageLockedPrefab;
			
			Button buttonPackage = Instantiate(buttonPrefab, Vector3.zero, layoutPanels[i].transform.rotation) as Button;
			buttonPackage.transform.SetParent(layoutPanels[i].transform);
			buttonPackage.transform.localScale = Vector3.one * 0.8f;
			buttonPackage.transform.localPosition = Vector3.zero;
			
			PackageButton packageButton = buttonPackage.GetComponent<PackageButton>();
			if (isPackageUnlocked)
			{
				int numStars = GameData.getSharedGamedata().GetTotalStarsOfPackage(pkg);
				// Allows three stars per level, so 5 levels with 2 stars earned reads "2/15".
				packageButton.textStars.text = numStars + "/" + (pkg.levels.Length * 3);
				totalStar += numStars;
			}
			packageButton.textName.text = pkg.displayName;
			bool isPackageFinished = GameData.getSharedGamedata().CheckPackageFinished(pkg);
			packageButton.imageFinished.gameObject.SetActive(isPackageFinished);
			
			// pkg is declared inside the loop body, so each listener captures its own package
			// rather than the last one.
			buttonPackage.onClick.AddListener(() => {
				ShowPackage(pkg);
			});
		}
		return totalStar;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void ShowPackage(Package pack)
	{
		bool isPackageUnlocked = GameData.getSharedGamedata().CheckPackageUnlocked(pack);
		if (Constant.RUN_TEST)
			isPackageUnlocked = true;
		
		if (isPackageUnlocked)
		{
			// Set before LoadLevel so the value is already in place when LevelScene starts.
			GameController.currentPackage = pack;
			
			GoogleAnalyticsManager.GA().LogEvent("Package", "Open Pack", pack.displayName, 0);
			
			Application.LoadLevel("LevelScene");
		}
		else
		{
			for (int i = 0; i < GameController.currentPackageGroup.packages.Length; i++) {
				Package pkg = GameController.currentPackageGroup.packages[i];
				if (pack == pkg) {
					//Found package
					int previousPackageIndex = i - 1;
					// The first package in the group has no predecessor, so clicking it while
					// locked shows no popup.
					if (previousPackageIndex >= 0) {
						Package prevPackage = GameController.currentPackageGroup.packages[previousPackageIndex];
						Canvas canvasPopup = Instantiate(canvasPackageLocked);
						CanvasPackageLocked canvasLockPackage = canvasPopup.gameObject.GetComponent<CanvasPackageLocked>();
						
						canvasLockPackage.textTitle.text = pack.displayName;
						canvasLockPackage.textMessage.text = "Clear " + prevPackage.displayName + " to play this pack";
					}
					
					break;
				}
			}
		}
	}
}
