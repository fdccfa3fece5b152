/*
 * Orders VmInfo objects for ArrayList.Sort in AppViewData.postProcess. More shares sort first,
 * then powered-on before powered-off, then name, then id, the last two ascending.
 */
using System;
using System.Collections;

using AppViewCommon;

namespace AppViewCommon {

/*
 * VmInfoSharesComparer
 *
 * Compare descending entitlement, powered on, names, ids
 */
public class VmInfoSharesComparer : IComparer {
	public int Compare (Object x, Object y) {
		if (x == null || y == null ||
			!(x is VmInfo) || !(y is VmInfo)) {
			return 0;
		}

		VmInfo vmix = (VmInfo)x;
		VmInfo vmiy = (VmInfo)y;

		if (vmix.shares != vmiy.shares) {
			// Higher shares sort first: with x at 2000 and y at 1000, this gives 1000 - 2000 =
			// -1000, so x comes before y.
			return (Int32)vmiy.shares - (Int32)vmix.shares;
		} else if (vmix.poweredOn && !vmiy.poweredOn) {
			return -1;
		} else if (vmiy.poweredOn && !vmix.poweredOn) {
			return 1;
		} else if (!vmix.name.Equals (vmiy.name)) {
			return vmix.name.CompareTo (vmiy.name);
		}
		return vmix.id.CompareTo (vmiy.id);
	}
}

} // namespace AppViewCommon
