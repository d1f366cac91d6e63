6yR[KHBR?Wmû¢ Ip+ZUUFx(ZIHReGWN@H([IHBgGPUvOGTU~uVYIKv?jx'f5LHr?
PAp$[II\OSb41 _ap	H[Tk4@NETUH