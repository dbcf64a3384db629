namespace SerialMon
{
	/// <summary>
	/// RP570 function codes. ParserRP570 indexes FCodeShortNames and FCodeNames by these values,
	/// so the order here must match theirs exactly, with unknown first.
	/// </summary>
	public enum FCode
	{
		unknown, ra, spm, ftab, ihc, rx, cbxc, fcom, rseq,
		rb, ixc, gom, tsi, exc, tdc, sci, ccr1, ccr2,
		exrr, exr, nxr, tsta, tsts, tev, tevs, mcm, cbr, sysm,
		pri, ack, tdr, nack, avm_p1, avm_p2p3, avs_p1, avs_p2p3,
		idm_p1, idm_p2p3, ids_p1, ids_p2p3, dvm_p1, dvm_p2p3, pcm_p1,
		pcm_p2p3, ermi, erma, ermd, pmri, pmrv, dvl_p1, dvl_p2p3,
		pct_p1, pct_p2p3, ermir, ermfd, ermc,
		avm_ccr1, avm_ccr2, avs_ccr1, avs_ccr2, idm_ccr1, idm_ccr2, ids_ccr1, ids_ccr2,
		dvm_ccr1, dvm_ccr2, pcm_ccr1, pcm_ccr2, dvl_ccr1, dvl_ccr2,
		pct_ccr1, pct_ccr2
	}

	public enum msgtype {command, response};

	public enum msgmode {unknown, dialogue, monologue};

	/// <summary>
	/// The kind of a data block: analog (AVM) or indication (IDM).
	/// </summary>
	public enum datatype {avm, idm};
}
