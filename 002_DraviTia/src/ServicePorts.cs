namespace DraviTia
{
    public enum ServicePorts
    {
        DataInserter = 5155,
        DataReceiver = 5156,
        StatusMonitor =  5157,
        BackgroundProcessing = 5158,
        MCPIDA = 5159,
        CARLAR = 5160,
        MonitorTray = 5161
    }
}
