/*
 * Formats user text into a post title and body, publishes it on a thread-pool thread and returns
 * the number the server gives back. Both public methods only build a Post. NewPost opens a fresh
 * wrapper for each call and disposes it when the call ends.
 */
namespace Container
{
    using JoeBlogs;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Sends feedback and support tickets to the stats site as new posts, through the same
    /// XML-RPC endpoint LogUploader uses. The returned id is the post's id, shown as the ticket
    /// number. Send failures reach the caller as exceptions.
    /// </summary>
    public class MessageSender
    {
        public async Task<int> SendFeedback(string appName, string details, string installId)
        {
            // For appName "App", installId "42" and details "Hi", {3} is the line break, so the
            // body reads "Application: App", then "Install id: 42", then a blank line, then "Hi".
            var post = new Post
                {
                    Title = string.Format("Feedback: {0}", appName),
                    Body = string.Format(
                        "Application: {0}{3}Install id: {1}{3}{3}{2}",
                        appName,
                        installId,
                        details,
                        Environment.NewLine)
                };

            return await NewPost(post);
        }

        public async Task<int> CreateSupportTicket(string subject, string details, string email, string name, string productTitle, string installId)
        {
            // Here {5} is the line break; the details follow the four header lines after a blank
            // line.
            var post = new Post
                {
                    Title = string.Format("Ticket: {0}", subject),
                    Body = string.Format(
                        "Product: {0}{5}Install id: {1}{5}Name: {2}{5}Email: {3}{5}{5}{4}",
                        productTitle,
                        installId,
                        name,
                        email,
                        details,
                        Environment.NewLine)
                };

            return await NewPost(post);
        }

        private static Task<int> NewPost(Post post)
        {
            // Task.Run keeps the blocking call off the caller's thread, and any exception it
            // throws is rethrown where the task is awaited.
            return Task.Run(
                () =>
                    {
                        using (var wpWrapper = new WordPressWrapper(PostUrl, Login, Password))
                        {
                            return wpWrapper.NewPost(post, false);
                        }
                    });
        }

        private static string PostUrl
            = "https://stat.example/xmlrpc.php";
        private static string Login = "<UPLOAD_LOGIN>";
        private static string Password = "<UPLOAD_PASSWORD>";
    }
}
