namespace LorroRiaPermissions
{
    public partial class MessageList
    {
        protected global::LorroRiaPermissions.MessageBlock msbSuccess;

        protected global::LorroRiaPermissions.MessageBlock msbWarning;

        protected global::LorroRiaPermissions.MessageBlock msbError;

        protected global::LorroRiaPermissions.MessageBlock msbInfo;
    }
}
