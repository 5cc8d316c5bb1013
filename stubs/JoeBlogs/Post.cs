// Stand-in for the JoeBlogs WordPress XML-RPC client library: a post created with wp.newPost.
namespace JoeBlogs
{
    public class Post
    {
        public string Title { get; set; }
        public string Body { get; set; }
    }
}
