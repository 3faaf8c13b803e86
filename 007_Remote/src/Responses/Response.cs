using Remote.Protocol.Interfaces;
using Remote.Responses.Enums;

namespace Remote.Responses
{
    public class Response
    {
        public RequestResult Result { get; set; }
        /// <summary>
        /// Starts as an empty queue, so bytes can be enqueued without a null check.
        /// </summary>
        public Queue<byte> Data { get; set; } = new();
    }
}
