/// <summary>
/// Mail status, one byte on the wire; 0 is unread.
/// </summary>
public enum MailStatus : byte
{
    Mail_Read = 1,
}
