6wR[KHbO%λο.vV[IH&uSZIH;@NSUUuRZII9BNGW1<.^jΙεσ@,;]Z[IH&uSZIH;@NSUUuRZII9BNGW1<.^jΛεσ@,4]SGUU
jgGTUvRRUUuRZII9BNGW1:&jh#;
J]=[Ap%[II\Sq~s0lY
	&nPL[Tk7\RZIT