/*
 * Write-only properties through which the shop panel sets one item button's price label, its
 * colors, clickability and caption; the caption Text is looked up among the button's children on
 * first use and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBut3d : MonoBehaviour {

	public Text priceText;
	public Button statusButton;
	private Text statusText;

	public string Price {
		set { priceText.text = value; }
	}
	
	public Color PriceColor {
		set { priceText.color = value; }
	}

	public Color ButtonColor {
		set { statusButton.GetComponent<Image>().color = value; }
	}
	
	public bool Interactable {
		set { statusButton.interactable = value; }
	}

	public string ButtonText {
		set { 
			if (statusText == null ) {
				statusText = statusButton.GetComponentInChildren<Text>();
			}
			statusText.text = value;
		}
	}
}
