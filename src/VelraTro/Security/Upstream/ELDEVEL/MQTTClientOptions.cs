using System;

namespace VelraTro.Security.Upstream.ELDEVEL
{
    public class MQTTClientOptions : IEquatable<MQTTClientOptions>
    {
        /// <summary>
        /// 权鉴地址
        /// </summary>
        public Uri AuthUri { get; set; }

        /// <summary>
        /// 平台权鉴标识
        /// </summary>
        public string AuthId { get; set; }

        /// <summary>
        /// 权鉴密钥
        /// </summary>
        public string Secret { get; set; }

        /// <summary>
        /// 产品 Id
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// 产品密钥
        /// </summary>
        public string ProductSecret { get; set; }

        /// <summary>
        ///设备编码
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Determine whether or not specified object is equal to current object.
        /// 判断当前实例与另一个对象是否相同
        /// </summary>
        /// <param name="other">object to compare</param>
        /// <returns>true if equals</returns>
        public bool Equals(MQTTClientOptions other)
        {
            return string.Equals(ToString(), other?.ToString());
        }

        /// <summary>
        /// Determine whether or not specified object is equal to current object.
        /// 判断当前实例与另一个对象是否相同
        /// </summary>
        /// <param name="obj">object to compare</param>
        /// <returns>true if equals</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as MQTTClientOptions);
        }

        /// <summary>
        /// Hash code
        /// 哈希码
        /// </summary>
        /// <returns>hash code</returns>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// To string
        /// 转成字符串
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            return $"AuthUri={AuthUri.ToString().ToLower()}&AuthId={AuthId}&Secret={Secret}&ProductId={ProductId}&ProductSecret={ProductSecret}&DeviceId={DeviceId}";
        }

        /// <summary>
        /// To determine whether or not the two objects are equal.
        /// 判断两个对象是否相等
        /// </summary>
        /// <param name="options1">instance1</param>
        /// <param name="options2">instance2</param>
        /// <returns>true if equals</returns>
        public static bool operator ==(MQTTClientOptions options1, MQTTClientOptions options2)
        {
            if (ReferenceEquals(options1, null))
            {
                return ReferenceEquals(options2, null);
            }

            return options1.Equals(options2);
        }

        /// <summary>
        /// Operator overloaded
        /// </summary>
        /// <param name="options1">instance1</param>
        /// <param name="options2">instance2</param>
        /// <returns>true if equals</returns>
        public static bool operator !=(MQTTClientOptions options1, MQTTClientOptions options2)
        {
            return !(options1 == options2);
        }
    }
}
