public class UpdateIntent
{
}
