{
  "Name": "GoujianwuUpgrade",
  "Assembly": "Braletor.Goujianwu.Upgrade.dll",
  "Enabled": true,
  "Priority": 10
}
