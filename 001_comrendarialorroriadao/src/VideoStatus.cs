namespace com.rendaria.lorroria.dao
{
    /// <summary>The values of ImageDBG.VideoStatus that the video processing sets.</summary>
    public class VideoStatus
    {
        public static readonly VideoStatus Unprocessed = new VideoStatus("unprocessed");

        public string Value { get; private set; }

        private VideoStatus(string value)
        {
            Value = value;
        }
    }
}
