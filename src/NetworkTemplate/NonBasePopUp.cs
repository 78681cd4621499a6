using UnityEngine;
using P31RestKit;

namespace NetworkTemplate {
	public class NonBasePopUp : UINetworkPopup {

        public override void OnNetworkConnectionStart() {
        }

        public override void OnNetworkConnectionEnd() {
        }
    }
}
