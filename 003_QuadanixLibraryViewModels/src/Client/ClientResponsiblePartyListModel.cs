namespace Quadanix.Library.ViewModels.Client
{
    public class ClientResponsiblePartyListModel
    {
    }
}
