namespace nsoftware.SynoVel {
}
