6wR[KHjx'e5LHr9
JY@S?cUUANS