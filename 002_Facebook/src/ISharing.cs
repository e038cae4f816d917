/// <summary>
/// A sharing contract for text, an image path or both. Each call also names a game object and a
/// callback method.
/// </summary>
public interface ISharing
{
    void ShareTextAndImage(string text, string imagePath, string gameObject, string callbackMethod);

    void ShareText(string text, string gameObject, string callbackMethod);

    void ShareImage(string imagePath, string gameObject, string callbackMethod);
}
