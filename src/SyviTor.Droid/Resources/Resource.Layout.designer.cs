#pragma warning disable 1591

namespace SyviTor.Droid {
	public partial class Resource {
		
		public partial class Id {
			
			// aapt resource value: 0x7f080190
			public const int ratingbar = 2131231120;
			
			// aapt resource value: 0x7f080240
			public const int txtLblWriteReview = 2131231296;
			
			// aapt resource value: 0x7f080241
			public const int txt_message = 2131231297;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f0c0030
			public const int dialog_rating = 2131427376;
			
			// aapt resource value: 0x7f0c0078
			public const int tabs = 2131427448;
			
			// aapt resource value: 0x7f0c0079
			public const int toolbar = 2131427449;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
	}
}
#pragma warning restore 1591
