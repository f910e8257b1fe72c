{
  "Name": "GoujianwuRalreNix",
  "Assembly": "Braletor.RalreNix.dll",
  "Enabled": true,
  "Priority": 0
}
