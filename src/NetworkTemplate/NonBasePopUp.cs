/*
 * Network popup whose connection handlers do nothing.
 */
using UnityEngine;

namespace NetworkTemplate {
	public class NonBasePopUp : UINetworkPopup {

        public override void OnNetworkConnectionStart() {
        }

        public override void OnNetworkConnectionEnd() {
        }
    }
}
